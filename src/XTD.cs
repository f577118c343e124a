using System.ComponentModel;
using System.Xml;
using CALLEMEX.Gears.GearDesigns.Conical;

namespace CALLEMEX {
    /// <summary>
    /// A NURBS surface and the normal vectors around it representing the micro geometry of a conical mesh wheel flank.
    /// </summary>
    [Description("Conical Mesh Flank Nurbs Micro Geometry Config")]
    public sealed class XTD : FTD {
        #region Constructors
        /// <summary>
        /// Creates an instance of <see cref="XTD"/>.
        /// </summary>
        /// <param name="config">The <see cref="RTD"/> this <see cref="XTD"/> is a part of.</param>
        /// <param name="flank">An <see cref="ActiveConicalFlank"/> representing which flank this <see cref="XTD"/> is for.</param>
        public XTD(RTD config, ActiveConicalFlank flank) : base(config, flank) {
        }
        /// <summary>
        /// Creates an instance of <see cref="XTD"/> from an <see cref="XmlElement"/>.
        /// </summary>
        /// <param name="element">An <see cref="XmlElement"/> to initialize the <see cref="XTD"/> from.</param>
        /// <param name="config">The <see cref="RTD"/> this <see cref="XTD"/> is a part of.</param>
        /// <param name="flank">An <see cref="ActiveConicalFlank"/> representing which flank this <see cref="XTD"/> is for.</param>
        public XTD(XmlElement element, RTD config, ActiveConicalFlank flank) : base(element, config, flank) {
        }
        #endregion

        /// <summary>
        /// Sets the contents from an <see cref="XmlElement"/>
        /// </summary>
        /// <param name="element">The <see cref="XmlElement"/> to set the contents from.</param>
        /// <param name="propertyName">The name of the property this <see cref="XmlElement"/> is from.</param>
        public override void ZHV(XmlElement element, string propertyName) {
			XmlElement propertyElement = HRV.WT(element, propertyName);
			AUL.ET(propertyElement, this, false, null);
			// This object's own values are set first. The deviation surface is then read from the
			// same property element, under its own child name.
			NAMT.ZHV(propertyElement, "DeviationSurfaceFromNominalSurface");
		}

		/// <summary>
		/// Get <see cref="HUE"/>s of the CAGE flank data for the wheel.
		/// </summary>
		public HUE HIMT {
			get {
				string key = "WheelRawGearFlankDataFromCAGE";
				HUE flankData;
				if (!CMG.FT<HUE>(key, out flankData)) {
					// Wheel and pinion share one CAGE call but cache different halves. The first
					// read of each property makes its own TZIT call, and each keeps only its own
					// half.
					TUE cage = QTGT.SHL.TZIT(CAMT.VIMT, CAMT.OIMT);
					CMG[key] = flankData = cage.DT;
				}
				return flankData;
			}
		}
		/// <summary>
		/// Get <see cref="HUE"/>s of the CAGE flank data for the pinion.
		/// </summary>
		public HUE TIMT {
			get {
				string key = "PinionRawGearFlankDataFromCAGE";
				HUE flankData;
				if (!CMG.FT<HUE>(key, out flankData)) {
					TUE cage = QTGT.SHL.TZIT(CAMT.VIMT, CAMT.OIMT);
					CMG[key] = flankData = cage.GT;
				}
				return flankData;
			}
		}

        public override UJG WFV {
            get {
                string key = "WheelNurbsSurface";
                VQG surface;
                if (!CMG.FT<VQG>(key, out surface)) {
                    HUE GearFlankData = HIMT;
                    // The NURBS surface is fitted to the wheel's CAGE data for the flank that DAGT
                    // gives for ZRGT. It is built once and cached under the wheel key.
                    ZQU nsg = new ZQU(this.DAGT, GearFlankData, this.DAGT.MRCT(this.ZRGT));
                    CMG[key] = surface = nsg.QG();
                }
                return surface;
            }
        }
        public override UJG LFV {
            get {
                string key = "PinionNurbsSurface";
                VQG surface;
                if (!CMG.FT<VQG>(key, out surface)) {
                    HUE GearFlankData = TIMT;
                    // Same as the wheel surface, but built from GAGT and the pinion's CAGE data.
                    ZQU nsg = new ZQU(this.GAGT, GearFlankData, this.GAGT.MRCT(this.ZRGT));
                    CMG[key] = surface = nsg.QG();
                }
                return surface;
            }
        }

		/// <summary>
		/// Gets the <see cref="PRE"/> for CAGE Fillet Data for Wheel.
		/// </summary>
		public override PRE TXV {
			get {
				ConicalFlanks flank =  DAGT.MRCT(ZRGT);
                // Positions and normals must come from the matching pair, XT/NT for concave and
                // FT/PT otherwise, so each normal lines up with its point.
                QZP[,] positions = flank == ConicalFlanks.Concave ? HIMT.XT : HIMT.FT;
                EZP[,] normals = flank == ConicalFlanks.Concave ? HIMT.NT : HIMT.PT;
				PRE dataTable = UIMT("Wheel " + flank.ToString() + " Fillet Data From CAGE" + System.Environment.NewLine + "In " + CoordinateSystemName + " Coordinate System",
                    positions,
                    normals,
					DAGT, flank, UsesCageCoordinateSystem);
				return dataTable;
			}
		}
		/// <summary>
		/// This is always false, so UIMT always converts the points, and every title names MASTA's
		/// coordinate system.
		/// </summary>
		private bool UsesCageCoordinateSystem => false;

		private string CoordinateSystemName => UsesCageCoordinateSystem ? "CAGE's" : "MASTA's";
		/// <summary>
		/// Gets the <see cref="PRE"/> for CAGE Flank Data for Wheel.
		/// </summary>
		public override PRE ZFV {
			get {
				ConicalFlanks flank = DAGT.MRCT(ZRGT);
                // Flank data uses CT/IT for concave and KT/AT otherwise. The fillet tables use
                // XT/NT and FT/PT.
                QZP[,] positions = flank == ConicalFlanks.Concave ? HIMT.CT : HIMT.KT;
                EZP[,] normals = flank == ConicalFlanks.Concave ? HIMT.IT : HIMT.AT;
				PRE dataTable = UIMT("Wheel " + flank.ToString() + " Flank Data From CAGE" + System.Environment.NewLine + "In " + CoordinateSystemName + " Coordinate System",
                    positions,
                    normals,
					DAGT, flank, UsesCageCoordinateSystem);
				return dataTable;
			}
		}
		/// <summary>
		/// Gets the <see cref="PRE"/> for CAGE Fillet Data for Pinion.
		/// </summary>
		public override PRE SFV {
			get {
				ConicalFlanks flank = GAGT.MRCT(ZRGT);
                QZP[,] positions = flank == ConicalFlanks.Concave ? TIMT.XT : TIMT.FT;
                EZP[,] normals = flank == ConicalFlanks.Concave ? TIMT.NT : TIMT.PT;
				PRE dataTable = UIMT("Pinion " + flank.ToString() + " Fillet Data From CAGE" + System.Environment.NewLine + "In " + CoordinateSystemName + " Coordinate System",
                    positions,
                    normals,
					GAGT, flank, UsesCageCoordinateSystem);
				return dataTable;
			}
		}
		/// <summary>
		/// Gets the <see cref="PRE"/> for CAGE Flank Data for Pinion.
		/// </summary>
		public override PRE HXV(bool flag) {
            // This is built again on every call. Only the CAGE data behind it is cached.
            ConicalFlanks flank = GAGT.MRCT(ZRGT);
            QZP[,] positions = flank == ConicalFlanks.Concave ? TIMT.CT : TIMT.KT;
            EZP[,] normals = flank == ConicalFlanks.Concave ? TIMT.IT : TIMT.AT;
            PRE dataTable = UIMT("Pinion " + flank.ToString() + " Flank Data From CAGE" + System.Environment.NewLine + "In " + CoordinateSystemName + " Coordinate System", positions, normals, GAGT, flank, UsesCageCoordinateSystem);
            return dataTable;
		}
		/// <summary>
		/// Create a <see cref="PRE"/> from cage data.
		/// </summary>
		/// <param name="title">Title for the <see cref="PRE"/>.</param>
		/// <param name="positions">Array of <see cref="QZP"/> representing the positions on the gear flank.</param>
		/// <param name="normals">array of <see cref="EZP"/> representing the normal directions for the returned positions.</param>
		/// <param name="design">An <see cref="RNU" /> to determine left and right handedness needed for error calculations.</param>
		/// <param name="flank">A <see cref="ConicalFlanks"/> representing which flank we are creating a <see cref="PRE"/> for.</param>
		/// <returns>The <see cref="PRE"/>.</returns>
		public PRE UIMT(string title, QZP[,] positions, EZP[,] normals, RNU design, ConicalFlanks flank, bool isCALLEMEX) {
			PRE dataTable = new PRE(title);
			// The 8 is the column count: Row, Col, three coordinate columns and three normal
			// columns.
			dataTable.AXPT(title, 8);
			
			BRE header = new BRE(new object[] {
				"Row", "Col", "Coordinate " + SCV.SD.QMQG.HTMLSymbolWithBrackets, null, null, "Normal", null, null
			});
			// Row and Col get a TAPT of 2. The second header row has only six labels, which sit
			// over the coordinate and normal columns.
			header[0].TAPT = 2;
			header[1].TAPT = 2;
			dataTable.ONB(header);
			dataTable.ONB("x", "y", "z", "x", "y", "z");
			// Rows and columns are counted from positions. Normals must have at least as many of
			// each, and an empty array gives a table with headers only.
			for (int i = 0; i < positions.GetLength(0); i++) {
				for (int j = 0; j < positions.GetLength(1); j++) {
					QZP position;
					EZP normal;
					if (!isCALLEMEX) {
						// When converting, rows are read in reverse. With 5 rows, output row 1 (i
						// = 0) takes source row 4. Each point is passed through VT and then AG for
						// this design and flank.
						QZP tempPosition = ZQU.VT(design, ref positions[positions.GetLength(0) - 1 - i, j], flank);
						position = HRU.AG(ref tempPosition, design, flank);

					} else {
						position = positions[i, j];
					}
					if (!isCALLEMEX) {

						// The normal uses the same reversed row, so it stays paired with its
						// point.
						EZP tempNormal = ZQU.VT(design, ref normals[positions.GetLength(0) - 1 - i, j], flank);
						normal = HRU.AG(ref tempNormal, design, flank);
					}else {
						normal = normals[i, j];
					}
					// Row and Col are shown 1-based. Coordinates are formatted with the SD unit
					// and normals with the VU unit.
					dataTable.ONB(i + 1, j + 1, SCV.SD.CXY(position.QOA, true), SCV.SD.CXY(position.ROA, true), SCV.SD.CXY(position.IOA, true), SCV.VU.CXY(normal.QOA, true), SCV.VU.CXY(normal.ROA, true), SCV.VU.CXY(normal.IOA, true));

				}
			}
			return dataTable;

		}
	}
}
