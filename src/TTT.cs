/*
 * Builds lazily cached ENN node grids for one index AT of the SQU section FT, plus the JRU counts
 * set by element order. MRU draws edge, boundary and profile point lists from FT.LIRT and FT.VIRT,
 * then fills a centre grid (AG), two flank grids (IG, PG) and a core grid (OG) by calling HPN.HU
 * between their end nodes. Each grid passes through LG (rotate by IT times XT.YYRT) and then VG
 * (merge with FT.KRY[AT]). Because of this, grids built later reuse node objects already stored by
 * earlier ones at the same position. JRU fills a BMD from ERU settings, doubling counts for
 * non-linear orders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
namespace CALLEMEX {
	public sealed class MRU {
		private readonly SQU section;
		private readonly int toothIndex;
		private readonly int rotationIndex;
		/// <summary>
		/// Lazy caches. The boundary lists are edited in place once, when first filled.
		/// </summary>
		private List<QZP> flankBEdgePoints;
		private List<QZP> flankAEdgePoints;
		private List<QZP> flankBBoundary;
		private List<QZP> flankABoundary;
		/// <summary>
		/// Grid caches filled on first access, so rotation and merging run only once per grid.
		/// </summary>
		private ENN[,] centreGrid;
		private ENN[,] flankBGrid;
		private ENN[,] flankAGrid;
		private ENN[,] coreGrid;
		/// <summary>
		/// When true, only even-index positions get nodes and every created node has QEMG set.
		/// Otherwise QEMG marks odd positions in quadratic order.
		/// </summary>
		private readonly bool skipMidsideNodes;
		public MRU(SQU P, int TT, int GT, bool DT) {
			section = P;
			toothIndex = TT;
			rotationIndex = GT;
			skipMidsideNodes = DT;
		}
		public SQU FT {
			get {
				return section;
			}
		}
		public override string ToString() {
			return FT.ToString();
		}
		public RNU XT {
			get {
				return FT.MFW;
			}
		}
		public int AT {
			get {
				return toothIndex;
			}
		}
		public int IT {
			get {
				return rotationIndex;
			}
		}
		public List<ENN> PT {
			get {
				// This list is owned by FT and shared. VG appends to it, so nodes from every grid
				// of this index collect here.
				return FT.KRY[AT];
			}
		}
		private int NodeRowCount {
			get {
				// Any order other than Linear doubles the interior count. With XFRT 6 this gives
				// 13 rather than 7; integer division makes XFRT 5 give 9 or 5.
				if (Order != CALLEMEX.NodalAnalysis.ElementOrder.Linear) {
					return FT.XFRT / 2 * 4 + 1;
				}
				return FT.XFRT / 2 * 2 + 1;
			}
		}
		private double RotationAngle {
			get {
				return IT * XT.YYRT;
			}
		}
		private List<QZP> FlankBEdgePoints {
			get {
				if (flankBEdgePoints == null) {
					flankBEdgePoints = FT.LIRT.YT(AT);
				}
				return flankBEdgePoints;
			}
		}
		private List<QZP> FlankAEdgePoints {
			get {
				if (flankAEdgePoints == null) {
					flankAEdgePoints = FT.VIRT.YT(AT);
				}
				return flankAEdgePoints;
			}
		}
		private QZP FlankBPoint {
			get {
				QZP point = FT.WIRT(AT, CALLEMEX.Gears.GearFlanks.FlankB);
				return point;
			}
		}
		private QZP FlankAPoint {
			get {
				QZP point = FT.WIRT(AT, CALLEMEX.Gears.GearFlanks.FlankA);
				return point;
			}
		}
		private List<QZP> FlankBProfile {
			get {
				// Works on a copy so that reversing below leaves the cached boundary untouched.
				List<QZP> points = new List<QZP>(FlankBBoundary);
				if (Order == CALLEMEX.NodalAnalysis.ElementOrder.Quadratic) {
					List<QZP> target = points;
					QZP last = points[points.Count - 1];
					QZP flankPoint = FlankBPoint;
					// The extra QZP.TQUG point at 0.5 keeps the column count consistent with
					// quadratic spacing before FlankBPoint is appended.
					target.Add(QZP.TQUG(ref last, ref flankPoint, 0.5));
				}
				points.Add(FlankBPoint);
				// After reversing, the profile starts at FlankBPoint and ends at the boundary's
				// first entry.
				points.Reverse();
				return points;
			}
		}
		private List<QZP> FlankAProfile {
			get {
				List<QZP> points = new List<QZP>(FlankABoundary);
				if (Order == CALLEMEX.NodalAnalysis.ElementOrder.Quadratic) {
					List<QZP> target = points;
					QZP last = points[points.Count - 1];
					QZP flankPoint = FlankAPoint;
					target.Add(QZP.TQUG(ref last, ref flankPoint, 0.5));
				}
				points.Add(FlankAPoint);
				points.Reverse();
				return points;
			}
		}
		private List<QZP> FlankBBoundary {
			get {
				if (flankBBoundary == null) {
					flankBBoundary = FT.LIRT.BT(AT);
					// The first entry is replaced by VUV.WT of the edge points. RemoveAt needs BT
					// to return at least one point, and the Insert guarantees the list is never
					// empty afterwards.
					flankBBoundary.RemoveAt(0);
					flankBBoundary.Insert(0, VUV.WT(FlankBEdgePoints));
				}
				return flankBBoundary;
			}
		}
		private List<QZP> FlankABoundary {
			get {
				if (flankABoundary == null) {
					flankABoundary = FT.VIRT.BT(AT);
					flankABoundary.RemoveAt(0);
					flankABoundary.Insert(0, VUV.WT(FlankAEdgePoints));
				}
				return flankABoundary;
			}
		}
		public ENN TG(QZP P) {
			// Linear scan returning the first node JZP.YG accepts within 1e-08, or null when none
			// matches.
			return PT.FirstOrDefault(node => {
				QZP position = node.FAUG;
				return JZP.YG(ref position, ref P, 1e-08);
			});
		}
		public double DG {
			get {
				// DG is UG minus FT.BIRT, and JG below is their mean. With UG 50 and BIRT 4, DG is
				// 46 and JG is 48.
				double radius = UG - FT.BIRT;
				return radius;
			}
		}
		public double UG {
			get {
				QZP lastPoint = VUV.WT(FlankABoundary);
				double radius = JZP.YT(ref lastPoint);
				return radius;
			}
		}
		public double EG {
			get {
				QZP lastPoint = VUV.WT(FlankAEdgePoints);
				double radius = JZP.YT(ref lastPoint);
				return radius;
			}
		}
		public double JG {
			get {
				double meanRadius = (UG + DG) / 2d;
				return meanRadius;
			}
		}
		private double InterpolateAtRadius(double radius) {
			double startCoordinate = VUV.DG(FlankAEdgePoints).IOA;
			QZP startPoint = VUV.DG(FlankAEdgePoints);
			double startRadius = JZP.YT(ref startPoint);
			UZP start = new UZP(startCoordinate, startRadius);
			double endCoordinate = VUV.WT(FlankAEdgePoints).IOA;
			QZP endPoint = VUV.WT(FlankAEdgePoints);
			double endRadius = JZP.YT(ref endPoint);
			UZP end = new UZP(endCoordinate, endRadius);
			// Linear solve on the first and last edge points using their QOA and ROA pairs. With
			// start (0, 10), end (4, 20) and radius 15: ratio -5/5 = -1, offset 4/(-2) = -2,
			// result 2.
			double offset = ((end.QOA - start.QOA) / ((start.ROA - radius) / (end.ROA - radius) - 1d));
			double coordinate = end.QOA + offset;
			return coordinate;
		}
		private QZP ProjectToRadius([In] [CEG] ref QZP point, double radius) {
			// Divides x and y by the ratio of JZP.YT to the target radius; a ratio of 2 halves
			// both. z is computed separately from the edge-point fit.
			double scale = JZP.YT(ref point) / radius;
			double x = point.QOA / scale;
			double y = point.ROA / scale;
			double z = InterpolateAtRadius(radius);
			QZP projected = new QZP(x, y, z);
			return projected;
		}
		private void TagEdgeNodes(ENN[,] grid) {
			for (int column = 0; column < grid.GetLength(1); column++) {
				// Only row 0 is null-checked. The last row of the same column gets the same tag,
				// with the flag taken from row 0.
				if (grid[0, column] != null) {
					int flag = grid[0, column].QEMG ? 1 : 0;
					grid[grid.GetLength(0) - 1, column].DIIT = new int[] {
						AT, column,
						(int) RRG.TT,
						flag
					};
					grid[0, column].DIIT = new int[] {
						AT, column,
						(int) RRG.TT,
						flag
					};
				}
			}
		}
		private void TagCentreNodes(NNN nodes) {
			for (int index = 0; index < nodes.Count; index++) {
				if (nodes[index] != null) {
					int flag = nodes[index].QEMG ? 1 : 0;
					nodes[index].DIIT = new int[] {
						AT, index,
						(int) RRG.P,
						flag
					};
				}
			}
		}
		private ENN[,] BuildFlankGrid(CALLEMEX.Gears.GearFlanks flank) {
			List<QZP> profile = flank == CALLEMEX.Gears.GearFlanks.FlankA ? FlankAProfile : FlankBProfile;
			// Rows of this grid: with XFRT 6, 4 for linear order and 7 otherwise. Columns equal
			// the profile length, so innerNodes must have at least that many entries.
			int rowCount = Order == CALLEMEX.NodalAnalysis.ElementOrder.Linear ? FT.XFRT / 2 + 1 : 2 * (FT.XFRT / 2) + 1;
			int columnCount = profile.Count;
			QZP start = VUV.DG(profile);
			QZP innerPoint = ProjectToRadius(ref start, JG);
			ENN[,] grid = new ENN[rowCount, columnCount];
			QZP centre = CentrePoint;
			NNN innerNodes = HPN.HU(new ENN(ref centre) {
				QEMG = skipMidsideNodes
			}, new ENN(ref innerPoint) {
				QEMG = skipMidsideNodes
			}, columnCount - 1, Order);
			// Called on the interpolated inner row before its nodes are copied into row 0.
			innerNodes.FT();
			for (int column = 0; column < columnCount; column++) {
				if (!skipMidsideNodes) {
					bool flag = (FT.QSV == CALLEMEX.NodalAnalysis.ElementOrder.Quadratic) && !((column % 2) == 0);
					grid[0, column] = new ENN(innerNodes[column]) {
						QEMG = flag
					};
					QZP profilePoint = profile[column];
					grid[rowCount - 1, column] = new ENN(ref profilePoint) {
						QEMG = flag
					};
				} else if (innerNodes[column] != null) {
					grid[0, column] = new ENN(innerNodes[column]) {
						QEMG = true
					};
					QZP profilePoint = profile[column];
					grid[rowCount - 1, column] = new ENN(ref profilePoint) {
						QEMG = true
					};
				}
				if ((rowCount > 2) && (grid[0, column] != null)) {
					// Interior rows take entries 1 to rowCount-2, leaving the two end nodes
					// already placed in rows 0 and rowCount-1.
					NNN rowNodes = HPN.HU(grid[0, column], grid[rowCount - 1, column], rowCount - 1, Order);
					for (int row = 1; row < (rowCount - 1); row++) {
						grid[row, column] = rowNodes[row];
					}
				}
			}
			return grid;
		}
		public ENN[,] AG {
			get {
				if (centreGrid == null) {
					int rowCount = NodeRowCount;
					int columnCount = FlankAEdgePoints.Count;
					centreGrid = new ENN[rowCount, columnCount];
					for (int column = 0; column < columnCount; column++) {
						bool flag;
						if (!skipMidsideNodes) {
							flag = (FT.QSV == CALLEMEX.NodalAnalysis.ElementOrder.Quadratic) && !((column % 2) == 0);
							QZP flankBEdge = FlankBEdgePoints[column];
							centreGrid[0, column] = new ENN(ref flankBEdge) {
								QEMG = flag
							};
							// Each CentreLine access builds new nodes, so the middle row and the
							// HPN.HU endpoints below are separate objects until VG merges them by
							// position.
							centreGrid[rowCount / 2, column] = CentreLine[column];
							QZP flankAEdge = FlankAEdgePoints[column];
							centreGrid[rowCount - 1, column] = new ENN(ref flankAEdge) {
								QEMG = flag
							};
						} else if ((column % 2) == 0) {
							QZP flankBEdge = FlankBEdgePoints[column];
							centreGrid[0, column] = new ENN(ref flankBEdge) {
								QEMG = true
							};
							centreGrid[rowCount / 2, column] = CentreLine[column];
							QZP flankAEdge = FlankAEdgePoints[column];
							centreGrid[rowCount - 1, column] = new ENN(ref flankAEdge) {
								QEMG = true
							};
						}
						if (centreGrid[0, column] != null) {
							int firstLowerRow = 1;
							int lastLowerRow = (rowCount / 2) - 1;
							int firstUpperRow = (rowCount / 2) + 1;
							int lastUpperRow = rowCount - 2;
							NNN lowerNodes = HPN.HU(centreGrid[0, column], CentreLine[column], rowCount / 2, Order);
							for (int row = firstLowerRow; row <= lastLowerRow; row++) {
								centreGrid[row, column] = lowerNodes[row];
							}
							// Upper rows read upperNodes from index 1, skipping the centre-line
							// node. With 13 rows, lower rows 1 to 5 come from lowerNodes[1..5] and
							// rows 7 to 11 from upperNodes[1..5].
							NNN upperNodes = HPN.HU(CentreLine[column], centreGrid[rowCount - 1, column], rowCount / 2, Order);
							for (int row = firstUpperRow; row <= lastUpperRow; row++) {
								centreGrid[row, column] = upperNodes[row - firstUpperRow + 1];
							}
						}
					}
					// Rotation must come before merging so positions are compared in the rotated
					// frame. Otherwise shared nodes fetched from PT would be rotated a second
					// time.
					LG(centreGrid);
					VG(centreGrid);
					// Runs after VG, so tags land on whatever node objects the grid now holds,
					// including nodes already stored in PT.
					TagEdgeNodes(centreGrid);
				}
				return centreGrid;
			}
		}
		public ENN[,] IG {
			get {
				if (flankBGrid == null) {
					flankBGrid = BuildFlankGrid(CALLEMEX.Gears.GearFlanks.FlankB);
					LG(flankBGrid);
					VG(flankBGrid);
				}
				return flankBGrid;
			}
		}
		public ENN[,] PG {
			get {
				if (flankAGrid == null) {
					flankAGrid = BuildFlankGrid(CALLEMEX.Gears.GearFlanks.FlankA);
					LG(flankAGrid);
					VG(flankAGrid);
				}
				return flankAGrid;
			}
		}
		public NNN NG {
			get {
				int profileCount = FlankBProfile.Count;
				// Matches the core grid's row count. For example, 4 profile points give 7 nodes
				// and a step of one sixth of the XBP.FU span.
				int nodeCount = profileCount * 2 - 1;
				QZP flankB = FlankBPoint;
				QZP start = ProjectToRadius(ref flankB, DG);
				QZP flankA = FlankAPoint;
				QZP end = ProjectToRadius(ref flankA, DG);
				double startAngle = (Math.PI / 2d) - JZP.UG(ref start);
				double endAngle = (Math.PI / 2d) - JZP.UG(ref end);
				// endAngle only sets the step size; every point is obtained by rotating start by a
				// multiple of -step.
				double step = XBP.FU(endAngle - startAngle) / (nodeCount - 1);
				NNN nodes = new NNN();
				for (int index = 0; index < nodeCount; index++) {
					if (!skipMidsideNodes) {
						bool flag = (FT.QSV == CALLEMEX.NodalAnalysis.ElementOrder.Quadratic) && !((index % 2) == 0);
						QZP point = JZP.JT(ref start, -step * index);
						nodes.JT(ref point, flag);
					} else if ((index % 2) == 0) {
						QZP point = JZP.JT(ref start, -step * index);
						nodes.JT(ref point, true);
					} else {
						// A null placeholder keeps indices aligned with the core grid rows in skip
						// mode.
						nodes.MT(null);
					}
				}
				return nodes;
			}
		}
		public ENN[,] OG {
			get {
				if (coreGrid == null) {
					int profileCount = FlankBProfile.Count;
					int rowCount = profileCount * 2 - 1;
					// Columns run from the inner node of each row out to the NG node of the same
					// index, in FT.ZIRT positions.
					int columnCount = FT.ZIRT;
					NNN rootNodes = NG;
					QZP flankB = FlankBPoint;
					QZP flankBInner = ProjectToRadius(ref flankB, JG);
					ENN flankBNode = new ENN(ref flankBInner);
					flankBNode.QEMG = skipMidsideNodes;
					QZP centre = CentrePoint;
					ENN centreNode = new ENN(ref centre) {
						QEMG = skipMidsideNodes
					};
					NNN flankBNodes = HPN.HU(flankBNode, centreNode, profileCount - 1, Order);
					QZP flankA = FlankAPoint;
					QZP flankAInner = ProjectToRadius(ref flankA, JG);
					QZP centreAgain = CentrePoint;
					ENN centreStartNode = new ENN(ref centreAgain) {
						QEMG = skipMidsideNodes
					};
					NNN flankANodes = HPN.HU(centreStartNode, new ENN(ref flankAInner) {
						QEMG = skipMidsideNodes
					}, profileCount - 1, Order);
					NNN innerNodes = new NNN();
					innerNodes.RT(flankBNodes);
					// innerNodes is indexed by row below, so after both halves are joined it must
					// hold at least rowCount entries.
					innerNodes.XT(VUV.WT(innerNodes));
					innerNodes.RT(flankANodes);
					coreGrid = new ENN[rowCount, columnCount];
					for (int row = 0; row < rowCount; row++) {
						NNN columnNodes = null;
						// In skip mode, rows without an inner node remain entirely null.
						if (!skipMidsideNodes || (innerNodes[row] != null)) {
							columnNodes = HPN.HU(innerNodes[row], rootNodes[row], columnCount - 1, Order);
						}
						if (columnNodes != null) {
							for (int column = 0; column < columnCount; column++) {
								coreGrid[row, column] = columnNodes[column];
							}
						}
					}
					LG(coreGrid);
					VG(coreGrid);
				}
				return coreGrid;
			}
		}
		public void VG(ENN[,] P) {
			for (int row = 0; row < P.GetLength(0); row++) {
				for (int column = 0; column < P.GetLength(1); column++) {
					if (P[row, column] != null) {
						// A node matched in PT replaces the cell, so adjoining grids share one
						// object. Otherwise the node is added, and later cells in the same grid
						// can then match it.
						ENN existing = TG(P[row, column].FAUG);
						if (existing != null) {
							P[row, column] = existing;
						} else {
							PT.Add(P[row, column]);
						}
					}
				}
			}
		}
		public void LG(ENN[,] P) {
			for (int row = 0; row < P.GetLength(0); row++) {
				for (int column = 0; column < P.GetLength(1); column++) {
					if (P[row, column] != null) {
						QZP position = P[row, column].FAUG;
						ENN node = P[row, column];
						// Rotates in place. A second call on the same grid would rotate again,
						// which the cache checks in the grid getters prevent.
						QZP rotated = JZP.JT(ref position, RotationAngle);
						node.FAUG = rotated;
					}
				}
			}
		}
		private QZP MidEdgePoint {
			get {
				QZP flankBEdge = FlankBEdgePoints[0];
				QZP flankAEdge = FlankAEdgePoints[0];
				// Rotates the first FlankA edge point by half of XBP.FU applied to the difference
				// of the two JZP.UG values.
				QZP midPoint = JZP.JT(ref flankAEdge, 0.5 * XBP.FU(JZP.UG(ref flankBEdge) - JZP.UG(ref flankAEdge)));
				return midPoint;
			}
		}
		private QZP CentrePoint {
			get {
				int nodeCount = FlankBProfile.Count * 2 - 1;
				// Uses the middle node of a freshly built NG list. intersections[0] below is read
				// without a length check, so an empty XJ result throws.
				QZP rootPoint = NG[nodeCount / 2].FAUG;
				UZP rootPlanar = JZP.EG(ref rootPoint);
				QZP midEdge = MidEdgePoint;
				EBM line = new EBM(rootPlanar, JZP.EG(ref midEdge));
				UZP[] intersections = line.XJ(JG, true);
				midEdge = MidEdgePoint;
				EZP direction = QZP.HVIT(ref midEdge, ref rootPoint);
				EZP scaled = EZP.SOIT(ref direction, UZP.HVIT(intersections[0], JZP.EG(ref rootPoint)).XEY);
				QZP edge = MidEdgePoint;
				EZP offset = EZP.EYDG(scaled, UZP.HVIT(JZP.EG(ref edge), JZP.EG(ref rootPoint)).XEY);
				QZP centre = QZP.FUCT(ref rootPoint, ref offset);
				return centre;
			}
		}
		private NNN CentreLine {
			get {
				QZP midEdge = MidEdgePoint;
				ENN startNode = new ENN(ref midEdge);
				startNode.QEMG = skipMidsideNodes;
				QZP centre = CentrePoint;
				NNN nodes = HPN.HU(startNode, new ENN(ref centre) {
					QEMG = skipMidsideNodes
				}, FlankAEdgePoints.Count - 1, Order);
				TagCentreNodes(nodes);
				return nodes;
			}
		}
		private CALLEMEX.NodalAnalysis.ElementOrder Order {
			get {
				CALLEMEX.NodalAnalysis.ElementOrder order = FT.QSV;
				return order;
			}
		}
	}
	public sealed class JRU {
		private readonly ERU settings;
		private readonly BMD meshCounts;
		public JRU(WIU P, ERU TT) {
			meshCounts = new BMD(P);
			// Must be set before the branch, because the Settings property reads this field.
			settings = TT;
			if (TT.QTGT.QSV == CALLEMEX.NodalAnalysis.ElementOrder.Linear) {
				GT.KG = Settings.ITGT.DZV + 1;
				GT.FG = Settings.ITGT.AFRT;
				GT.XG = Settings.PTGT.DZV + 1;
				GT.AG = Settings.PTGT.AFRT;
				GT.QG = Settings.ITGT.UZV + 1;
				GT.RG = Settings.PTGT.UZV + 1;
			} else {
				// For non-linear order, end counts become 2n+1 and AFRT-based counts 2n-1. DZV 3
				// gives 7 instead of 4, and AFRT 3 gives 5 instead of 3.
				GT.KG = 2 * Settings.ITGT.DZV + 1;
				GT.FG = 2 * Settings.ITGT.AFRT - 1;
				GT.XG = 2 * Settings.PTGT.DZV + 1;
				GT.AG = 2 * Settings.PTGT.AFRT - 1;
				GT.QG = 2 * Settings.ITGT.UZV + 1;
				GT.RG = 2 * Settings.PTGT.UZV + 1;
			}
		}
		public BMD GT {
			get {
				return meshCounts;
			}
		}
		private ERU Settings {
			get {
				return settings;
			}
		}
	}
}
