using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Translation;

using CALLEMEX.Gears;
using CALLEMEX.MastaAPI.GearAnalyses;

namespace CALLEMEX
{
   /// <summary>
   /// Mesh FE Model
   /// </summary>
   [System.ComponentModel.Description("Cylindrical Gear Mesh FE Model")]
   public sealed class GKU : RQU
   {
      private YTU _meshBendingStiffnessesWrtContact;

      #region Constructor
      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="gearSet"></param>
      /// <param name="residual"></param>
      public GKU(QYU gearSet, RKU residual)
         : base(gearSet, residual)
      {
      }
      
      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="node">Xml node to construct object from</param>
      /// <param name="topLevelMaster">Object that owns this object or this object if it is EvaluationMaster</param>
      /// <param name="gearMeshResidual"></param>
      public GKU(XmlElement node, CCU topLevelMaster, RKU gearMeshResidual)
         : base(node, topLevelMaster, gearMeshResidual)
      {
         const string meshBendingStiffnessesWrtContactXmlName = "MeshBendingStiffnessesWrtContact";

         XmlElement meshBendingStiffnessesWrtContactXmlNode = node[meshBendingStiffnessesWrtContactXmlName];

         // Stored stiffnesses are read only when this child element exists and the version check
         // returns no message. On any message a warning goes to the analysis case log and the
         // store stays null, to be rebuilt on demand by GetContactStiffnesses.
         if (meshBendingStiffnessesWrtContactXmlNode != null)
         {
            #region Read in the MeshBendingStiffnessesWrtContact
            string readError = gearMeshResidual.MSV(node);

            //make sure the node is the right version
            if (readError != "")
            {
               QTV topLevelNode = HRV.GetTopLevelNode(node.OwnerDocument);

               PXL.WarningFormat(topLevelNode.AnalysisCaseLog, __ErrorCouldNotReadMeshFEData,
                   GearSet.FullName, TheGearMeshResidual.Name, readError);

            }
            else
            {
               YTU meshBendingStiffnesses = new YTU(this, meshBendingStiffnessesWrtContactXmlNode);
               _meshBendingStiffnessesWrtContact = meshBendingStiffnesses;
            }
            #endregion Read in the MeshBendingStiffnessesWrtContact
         }
      }

      #endregion Constructor

      #region Protected Methods

      /// <summary>
      /// Protected method WriteInXmlElement method
      /// </summary>
      /// <param name="node">Xml element to fill</param>
      protected override void YGO(XmlElement node)
      {
         base.YGO(node);

         // Written only when stiffnesses are held. The element name must match the one the XML
         // constructor reads.
         if (_meshBendingStiffnessesWrtContact != null)
         {
            XmlElement meshBendingStiffnessNode = HRV.CreateChildElement(node, "MeshBendingStiffnessesWrtContact");

            _meshBendingStiffnessesWrtContact.ET(meshBendingStiffnessNode);
         }

         HRV.WriteValue(node, "MaterialRatingType", PLG.Instance.RatingStandard);
      }

      #endregion Protected Methods

      #region properties

      /// <summary>
      /// Gets GearSet gear
      /// </summary>
      public QYU GearSet
      {
         get { return (QYU)MFW; }
      }


      [ParameterDescription("real name", "gear set name", "problem")]
      private static readonly TranslatableString3Parameters __ErrorCouldNotReadMeshFEData = "Could not read in mesh FE Data for '{0}/{1}' ({2})";//~

      /// <summary>
      /// Gets input gear
      /// </summary>
      public WRU InputGearRotationResidual
      {
         get { return (WRU)ITGT; }
      }

      /// <summary>
      /// Gets output gear
      /// </summary>
      public WRU OutputGearRotationResidual
      {
         get { return (WRU)PTGT; }
      }

      /// <summary>
      /// Gets mesh residual
      /// </summary>
      public RKU TheGearMeshResidual
      {
         get { return (RKU)QTGT; }
      }
           

      /// <summary>
      /// performs a forced refresh
      /// </summary>
      public void ForceRefresh()
      {
         try
         {
            // InvalidateCache runs before DIRT is set, so the stiffness store is dropped here
            // unless DIRT was already true. While Refresh runs, any further InvalidateCache call
            // keeps the store.
            IOO();
            TheGearMeshResidual.DIRT=true;

            LTV();
         }
         finally
         {
            // Reset even when Refresh throws, so later invalidations clear the stiffnesses again.
            TheGearMeshResidual.DIRT = false;
         }
      }

      #endregion properties

      #region Residual overridables

      /// <summary>
      /// Residual overridable for Gear compression
      /// </summary>
      /// <param name="flank"></param>
      /// <returns></returns>
      public override int LBV(GearFlanks flank)
      {
         return GetMeshAlignments(flank.DetermineCylindricalFlanks()).Count;
      }
      
      #endregion Residual overridables

      #region FE

      /// <summary>
      /// used for catching exceptions
      /// </summary>
      [ParameterDescription("Gear Name")]
      private static readonly TranslatableString1Parameter __GetRolldistanceExceptionString1 = "Couldn't find suitable roll distance in '{0}'.";//~

      /// <summary>
      /// used for catching exceptions
      /// </summary>
      [ParameterDescription("Gear Mesh")]
      private static readonly TranslatableString1Parameter __GetRolldistanceExceptionString2 = "Possible solution: Try increasing number of rotations for '{0}'.";//~

      /// <summary>
      /// Gets roll angle #
      /// </summary>
      /// <param name="rolldistance"></param>
      /// <param name="flank"></param>
      /// <param name="contactResidual"></param>
      /// <returns></returns>
      public int GetRolldistanceResidual(double rolldistance, GearFlanks flank, int contactResidual)
      {
         List<ZEM> alignments = GetMeshAlignments(flank.DetermineCylindricalFlanks());
         int counter = -1;

         // Bands are walked from counter -1. Band -1 covers everything below the first alignment's
         // roll distance, the last index covers the last one and everything above it, and each index
         // in between covers its own roll distance and the gap up to its successor. Both outer bands
         // offer the first and last alignment as candidates, so the two ends of the list are treated
         // as neighbours. At least one alignment is needed, or alignments[0] throws.
         for (; counter != alignments.Count; counter++)
         {
            List<int> range;
            DoubleRange test;
            if (counter == -1)
            {
               range = new List<int> {0, alignments.Count - 1};
               test = new DoubleRange(double.NegativeInfinity, alignments[0].MT.UT);
            }
            else if (counter == alignments.Count - 1)
            {
               range = new List<int>{0, alignments.Count - 1};
               test = new DoubleRange(alignments[alignments.Count - 1].MT.UT, double.PositiveInfinity);
            }
            else
            {
               range = new List<int>{counter, counter + 1};
               test = new DoubleRange(alignments[counter].MT.UT, alignments[counter + 1].MT.UT);
            }               

            if (test.ContainsStrictly(rolldistance) || (counter >= 0 && rolldistance == alignments[counter].MT.UT))
            {
               double difference = double.PositiveInfinity;
               int minI = -1;
               // A candidate qualifies only if its contact number, taken with the offset roll
               // settings, equals contactResidual. The nearer one wins, and a tie keeps the first
               // listed because the comparison is strict. For example, alignments at 0, 1 and 2
               // with rolldistance 1.4 fall in band 1 with candidates 1 and 2; if both qualify, 1
               // wins at 0.4 against 0.6.
               foreach (int i in range)
               {
                  if (GearSet.GetContactNumber(alignments[i].MT.UT, RollSettingsWithOffset()) == contactResidual)
                  {
                     double tempDiff = Math.Abs(alignments[i].MT.UT - rolldistance);
                     if (tempDiff < difference)                     
                     {
                        difference = tempDiff;
                        minI = i;
                     }
                  }
               }

               if (minI < 0)
               {
                  // The extra hint about the number of rotations is added only when every
                  // alignment has the same contact number.
                  List<int> allRotationResidual = alignments.Select(GetContactNumber).ToList();

                  if (allRotationResidual.Max() == allRotationResidual.Min())
                  {
                     throw new GearAnalysisException(__GetRolldistanceExceptionString1.Format(Name) 
                        + Environment.NewLine + __GetRolldistanceExceptionString2.Format(Name));
                  }
                  else
                  {
                     throw new GearAnalysisException(__GetRolldistanceExceptionString1.Format(Name));
                  }
               }
               // CalculateContactStiffness gives WOW = contactNumber * RVV nodes, so
               // dividing gives the contact number back; for example 30 / 10 gives 3. This call
               // also computes and caches the input gear's stiffnesses if they are not held yet.
               int lastRotation = GetContactStiffnesses(InputGearRotationResidual, flank)[minI].WOW / RVV;
               if (lastRotation != contactResidual)
               {
                  throw new GearAnalysisException(__GetRolldistanceExceptionString1.Format(Name));
               }
               return minI;
            }
         }
         // Reached only when no band contains rolldistance.
         throw new InvalidOperationException(__GetRolldistanceExceptionString1.Format(Name));
      }

      private int GetContactNumber(ZEM alignment)
      {
         return GearSet.GetContactNumber(alignment.MT.UT, RollSettingsWithOffset());
      }

      /// <summary>
      /// Gets roll angle #
      /// </summary>
      /// <param name="rolldistance"></param>
      /// <param name="flank"></param>
      /// <param name="contactResidual"></param>
      /// <returns></returns>
      public CylindricalGearAnalysisContactResults GetContactResidual(double rolldistance, GearFlanks flank, int contactResidual)
      {
         int rolldistanceResidual = GetRolldistanceResidual(rolldistance, flank, contactResidual);
         CylindricalGearAnalysisContactResults res = (CylindricalGearAnalysisContactResults)GetContactStiffnesses(InputGearRotationResidual, flank)[rolldistanceResidual];

         return res;
      }

      /// <summary>
      /// Gets roll angle #
      /// </summary>
      /// <param name="rolldistance"></param>
      /// <param name="flank"></param>
      /// <param name="contacrosidual"></param>
      /// <returns></returns>
      public CylindricalGearAnalysisContactResults GetOutputContactResidual(double rolldistance, GearFlanks flank, int contacrosidual)
      {
         // The index is found against the input gear's stiffnesses and reused for the output gear.
         // Both arrays are sized from the same alignment count for the flank.
         int rotrosidual = GetRolldistanceResidual(rolldistance, flank, contacrosidual);

         CylindricalGearAnalysisContactResults res = (CylindricalGearAnalysisContactResults)GetContactStiffnesses(OutputGearRotationResidual, flank)[rotrosidual];

         return res;
      }

      /// <summary>
      /// Gets mesh alignments
      /// </summary>
      /// <param name="flank"></param>
      /// <returns></returns>
      public List<ZEM> GetMeshAlignments(CylindricalFlanks flank)
      {
         // Cached per flank under "MeshAlignments" plus the flank name. Alignments use the
         // settings without offset, while contact numbers use the settings with offset.
         return Cache.GetOrAdd<List<ZEM>>("MeshAlignments" + flank, () => CalculateMeshAlignments(flank, RollSettingsWithoutOffset()));
      }

      /// <summary>
      /// The mesh alignments at the model's rotations (KCRT), the first gear turned through one
      /// angular pitch, the mesh cycle, and the second gear with it at the tooth ratio (against
      /// it in an external mesh, with it in an internal one); each at the start of the face, with
      /// its pairs in contact. A run of rotations with one number of pairs in contact that none of
      /// them falls in gets one at its middle, as the load case's rotations do (SDU.KDRT), so that
      /// every rotation finds an alignment of its number of pairs. In the order of the first
      /// gear's roll distance.
      /// </summary>
      private List<ZEM> CalculateMeshAlignments(CylindricalFlanks flank, FTM rollSettings)
      {
         double pitch = GearSet.ITGT.YYRT;
         List<ZEM> alignments = new List<ZEM>();
         for (int i = 0; i < KCRT; i++)
         {
            alignments.Add(MeshAlignment(pitch * i / KCRT, flank, rollSettings));
         }

         // The runs of one number of pairs in contact, found on a fine scan.
         List<DoubleRange> runs = new List<DoubleRange>();
         int current = -1;
         double runStart = 0d, runEnd = 0d;
         foreach (double angle in new DoubleRange(0d, pitch).GriddedValues(1000, false))
         {
            int pairs = MeshAlignment(angle, flank, rollSettings).RT;
            if (current != -1 && pairs != current)
            {
               runs.Add(new DoubleRange(runStart, runEnd));
               runStart = angle;
            }
            else if (current == -1)
            {
               runStart = angle;
            }
            current = pairs;
            runEnd = angle;
         }
         runs.Add(new DoubleRange(runStart, runEnd));
         for (int i = 0; i <= KCRT; i++)
         {
            double angle = pitch * i / KCRT;
            runs.RemoveAll(run => run.ContainsDistance(angle));
         }
         alignments.AddRange(runs.Select(run => MeshAlignment(run.Middle, flank, rollSettings)));

         alignments.Sort((a, b) => a.MT.UT.CompareTo(b.MT.UT));
         return alignments;
      }

      /// <summary>
      /// The mesh alignment with the first gear turned by P (and the second with it), with its
      /// number of pairs in contact.
      /// </summary>
      private ZEM MeshAlignment(double P, CylindricalFlanks flank, FTM rollSettings)
      {
         DZU first = GearSet.ITGT;
         DZU second = GearSet.PTGT;
         double secondAngle = -GearSet.ZBV * Math.Abs((double)first.SYO / second.SYO) * P;
         ZEM alignment = new ZEM(
            first.CGRT(P, GearSet.FTGT, GearSet, flank, 0d, 0d, rollSettings),
            second.CGRT(secondAngle, GearSet.XTGT, GearSet, flank, 0d, 0d, rollSettings))
         { JT = P };
         alignment.RT = GearSet.UGTT(alignment.MT.UT, rollSettings);
         return alignment;
      }

      #region IOxDataModel Members

      /// <summary>
      /// Gets IOxDataModel
      /// </summary>
      /// <returns></returns>
      public override YIN WBV()
      {
         YIN result = new YIN();

         // Each gear's mesh is drawn turned about its own axis and moved to its centre.
         YIN inputWriter = InputGearRotationResidual.JXRT;
         // Both writers are set up from the left flank, whatever flank is analysed.
         double inputAngle = GetLocalRootAngle(CylindricalFlanks.Left);
         EZP rotation = EZP.ZVOT;
         QZP position = YBV();
         EZP translation = new EZP(ref position);
         inputWriter.SetTransform(inputAngle, ref rotation, ref translation);

         YIN outputWriter = OutputGearRotationResidual.JXRT;
         double outputAngle = GetOutputLocalRootAngle(CylindricalFlanks.Left);
         rotation = EZP.ZVOT;
         position = BBV();
         translation = new EZP(ref position);
         outputWriter.SetTransform(outputAngle, ref rotation, ref translation);

         result.Add(inputWriter);
         result.Add(outputWriter);

         // Those who draw the mesh are told that its data is new.
         BFV();
         return result;
      }

      #endregion

      #region IRefreshable

      /// <summary>
      /// Invalidates the cache
      /// </summary>
      public override void IOO()
      {
         base.IOO();

         // While DIRT is set, computed stiffnesses survive cache invalidation.
         if (!TheGearMeshResidual.DIRT)
         {
            ClearRollAngleResults();            
         }
      }

      /// <summary>
      /// Used only for the client end if a recalculation is not necessary
      /// </summary>
      private void ClearRollAngleResults()
      {        
         // Disposes and nulls the store. A second call does nothing, so Dispose and
         // InvalidateCache can both reach it.
         if (_meshBendingStiffnessesWrtContact != null)
         {
            _meshBendingStiffnessesWrtContact.Dispose();
            _meshBendingStiffnessesWrtContact = null;
         }
      }

      #endregion IRefreshable

      #region IDisposable

      /// <summary>
      /// Use this if you are holding on to large memory structures
      /// or other resources.  Once disposed the object is invalid.
      /// 
      /// Dispose is called by CALLEMEX code when closing projects or gears.
      /// </summary>
      public override void Dispose()
      {
         base.Dispose();

         ClearRollAngleResults();         
      }

      #endregion // IDisposable

      private double duration;
      //in seconds

      /// <summary>
      /// Gets the time taken in seconds to complete a mesh analysis.
      /// </summary>
      public double Duration
      {
         get
         {
            return duration;
         }
         set { duration = value;}
      }

      /// <summary>
      /// Sense of the output gear's turn against the input gear's: opposite (1) for an external
      /// mesh, alike (-1) for an internal one
      /// </summary>
      public override int ZBV()
      {
         return GearSet.IsInternal ? -1 : 1;
      }

      /// <summary>
      /// Helical turn of the output gear over half its face width, where its bearing node sits
      /// </summary>
      public override double SBV()
      {
         DZU gear = (DZU)OutputGearRotationResidual.Gear;
         return gear.QZFT * gear.JRV / 2d;
      }

      /// <summary>
      /// Gets offset angle
      /// </summary>
      public override double HZV()
      {
         return 0d;
      }

      /// <summary>
      /// Gets left side FlankA for initial mesh: the input gear's centre in the set (its clone's
      /// position), at the start of its face
      /// </summary>
      public override QZP YBV()
      {
         UZP centre = GearSet.ITGT.INFT(GearSet.FTGT);
         return new QZP(centre.QOA, centre.ROA, 0d);
      }

      /// <summary>
      /// Gets right side FlankA for initial mesh: the output gear's centre in the set, at the
      /// start of its face, which lies off the input gear's by the axial offset of their teeth
      /// less half the difference of their face widths
      /// </summary>
      public override QZP BBV()
      {
         UZP centre = GearSet.PTGT.INFT(GearSet.XTGT);
         double faceStart = GearSet.OXFT - (Math.Abs(GearSet.PTGT.JRV) - Math.Abs(GearSet.ITGT.JRV)) / 2d;
         return new QZP(centre.QOA, centre.ROA, faceStart);
      }

      /// <summary>
      /// Overrides the mesh settings of every gear rotation residual
      /// </summary>
      /// <param name="numberOfRotations"></param>
      /// <param name="profileElements"></param>
      /// <param name="faceElements"></param>
      /// <param name="radialElements"></param>
      /// <param name="rootElements"></param>
      /// <param name="rimElements"></param>
      public void OverrideMeshSettings(int numberOfRotations, int profileElements, int faceElements, int radialElements, int rootElements, int rimElements)
      {
         // The number of rotations is the mesh's; the element counts are each gear model's (its
         // element options MUM), the rim count overridden.
         KCRT = numberOfRotations;
         foreach (WRU residual in NTGT.Cast<WRU>())
         {
            residual.MUM.VKRT = profileElements;
            residual.MUM.NKRT = faceElements;
            residual.MUM.SKRT = radialElements;
            residual.MUM.LKRT = rootElements;
            residual.MUM.DCRT = new Overridable<int>(rimElements, true);
         }
      }

      /// <summary>
      /// Gets mesh summary
      /// </summary>
      /// <param name="flankA"></param>
      /// <param name="_FlankB"></param>
      /// <returns></returns>
      public override string TZV(GearFlanks flankA, GearFlanks _FlankB)
      {
         CylindricalFlanks lFlank = flankA.DetermineCylindricalFlanks();
         CylindricalFlanks rFlank = _FlankB.DetermineCylindricalFlanks();

         // Each gear's nodes turn about its own axis (the global cylindrical system), then move to its
         // centre in the set, by commands on the nodes the script holds (NGEN of the gear's node
         // component), so that the micro geometry's modified flank nodes (WRU.RNRT) keep their
         // modification and the model's own nodes stay where its stiffness takes them.
         return Place(InputGearRotationResidual, GetLocalRootAngle(lFlank), YBV())
            + Place(OutputGearRotationResidual, GetOutputLocalRootAngle(rFlank), BBV());
      }

      // The deck lines that turn a gear's nodes by the angle about the z axis, then move them by the
      // position, in the deck's length unit.
      private string Place(WRU gear, double angle, QZP position)
      {
         KFV unit = TheGearMeshResidual.GIRT.IT;
         return string.Join(Environment.NewLine, "CSYS,1", "NGEN,2,0," + gear.GXRT + ",,,0," + QEV.RT(angle * 180d / Math.PI) + ",0",
            "CSYS,0", "NGEN,2,0," + gear.GXRT + ",,," + QEV.RT(unit.QXY(position.QOA)) + "," + QEV.RT(unit.QXY(position.ROA)) + "," + QEV.RT(unit.QXY(position.IOA)), "");
      }

      private FTM RollSettingsWithoutOffset()
      {
         return new FTM(true, GearSet, 0d, false, false, TheGearMeshResidual, GearSet.QTGT.KTUT);
      }

      private FTM RollSettingsWithOffset()
      {
         return new FTM(true, GearSet, RollOffset, true, true, TheGearMeshResidual, GearSet.QTGT.KTUT);
      }

      private FTM RollSettingsWithoutWrapping()
      {
         return new FTM(true, GearSet, RollOffset, true, false, TheGearMeshResidual, GearSet.QTGT.KTUT);
      }

      /// <summary>
      /// The share of the path of contact by which the roll settings with offset run on at each
      /// end: none, since the contact lines themselves run on past the ends of the path, where the
      /// tips can touch (QYU.LFFT), and the pairs counted must stay those a rotation of the mesh
      /// analysis counts (FDU), whose contact compliances are looked up by that number.
      /// </summary>
      private static double RollOffset => 0d;

      /// <summary>
      /// The turn of the input gear's mesh about its axis: as the set phases it (MeshTurn), then towards
      /// the flank in contact by half the backlash angle, as GDU places the first gear, less a clearance of
      /// 1.5e-05 (in SI lengths) at the base circle that keeps the flanks apart at the start (for example a
      /// base radius of 0.03 gives 1.5e-05 / 0.03 = 5e-04 rad). Its right flank faces the turn's positive
      /// sense.
      /// </summary>
      private double GetLocalRootAngle(CylindricalFlanks flank)
      {
         DZU gear = InputGearRotationResidual.MFW;
         double tolerance = 1.5e-05;
         double offset = CGM.CU(GearSet.ITGT, OverridableBase<double>.ValueOf(GearSet.LAFT.WTXT.MeanAverage)) / 2d - tolerance / Math.Abs(gear.DGTT);
         return MeshTurn(gear, GearSet.FTGT, YBV(), BBV(), 0d) + (flank == CylindricalFlanks.Right ? offset : -offset);
      }

      /// <summary>
      /// The turn of the output gear's mesh about its axis: as the set phases it (MeshTurn), its tooth 0
      /// half a pitch to the side of the mesh's centre line where it meets the input gear's tooth 0 on the
      /// flank in contact, as the contact pairs (NCRT) join them: the right flanks meet on the input
      /// gear's positive side, which an external mate sees on its negative one.
      /// </summary>
      private double GetOutputLocalRootAngle(CylindricalFlanks flank)
      {
         DZU gear = OutputGearRotationResidual.MFW;
         double side = flank == CylindricalFlanks.Right ? -ZBV() : ZBV();
         return MeshTurn(gear, GearSet.XTGT, BBV(), YBV(), side * gear.WYRT);
      }

      /// <summary>
      /// The turn about its axis of a gear's mesh, whose tooth 0 stands on the y axis at the start of its
      /// face (DZU.IZFT), that stands it as the set phases it: its reference tooth's direction at mid face
      /// (GetReferenceAngle), turned by the whole pitches that bring it nearest to the direction of the mesh
      /// from the gear's centre (towards its mate, away from an internal one) turned by P; less the quarter
      /// turn from the y axis and the helix's turn over half the face (QZFT).
      /// </summary>
      private double MeshTurn(DZU gear, int clone, QZP centre, QZP mateCentre, double P)
      {
         double towards = Math.Atan2(mateCentre.ROA - centre.ROA, mateCentre.QOA - centre.QOA) + (GearSet.OTGT(gear).AGY ? Math.PI : 0d) + P;
         double angle = gear.GetReferenceAngle(0d, clone);
         angle += gear.YYRT * Math.Round((towards - angle) / gear.YYRT);
         return angle - Math.PI / 2d - gear.QZFT * gear.JRV / 2d;
      }

      /// <summary>
      /// Gets the contact stiffnesses of a gear rotation residual
      /// </summary>
      /// <param name="residual"></param>
      /// <param name="flank"></param>
      /// <returns></returns>
      [WUL]
      public XHU[] GetContactStiffnesses(PQU residual, GearFlanks flank)
      {
         return GetContactStiffnesses(residual, flank, TaskProgress.NullTaskProgress);
      }

      /// <summary>
      /// Gets the contact stiffnesses of a gear rotation residual, calculating them if needed
      /// </summary>
      /// <param name="residual"></param>
      /// <param name="flank"></param>
      /// <param name="progress"></param>
      /// <returns></returns>
      [WUL]
      public XHU[] GetContactStiffnesses(PQU residual, GearFlanks flank, TaskProgress progress)
      {
         EnsureMeshBendingStiffnesses();
         // Stiffnesses are computed once per gear and flank, and later calls return the cached
         // array.
         if (!_meshBendingStiffnessesWrtContact.CT(residual.Gear, flank))
         {
            // An aborted run returns a one-element array holding null and caches nothing, so the
            // next call computes again.
            if (progress.IsAborting)
            {
               return new XHU[1];
            }
            XHU[] stiffnesses = CalculateContactStiffnesses(residual.Gear, flank, progress);
            if (progress.IsAborting)
            {
               return new XHU[1];
            }
            _meshBendingStiffnessesWrtContact.KT(stiffnesses, residual, flank);
         }
         return _meshBendingStiffnessesWrtContact.RT(residual.Gear, flank);
      }

      private void EnsureMeshBendingStiffnesses()
      {
         if (_meshBendingStiffnessesWrtContact == null)
         {
            _meshBendingStiffnessesWrtContact = new YTU(this);
         }
      }

      private CylindricalGearAnalysisContactResults[] CalculateContactStiffnesses(JCU gear, GearFlanks flank, TaskProgress progress)
      {
         if (progress == null)
         {
            progress = TaskProgress.NullTaskProgress;
         }
         string error;
         if (!MFRT(gear, out error))
         {
            throw new GearAnalysisException(error);
         }
         // One stiffness per mesh alignment of the flank.
         int count = LBV(flank);
         CylindricalGearAnalysisContactResults[] stiffnesses = new CylindricalGearAnalysisContactResults[count];
         using (TaskProgress task = progress.CreateNewTask("Calculating contact stiffness for " + gear.Name + " " + flank.DetermineCylindricalFlanks() + " Flank", count, true, false, false))
         {
            // Each iteration writes only its own index, so parallel iterations never share a slot.
            // Entries skipped after an abort stay null, but progress still advances so the task
            // reaches count.
            Action<int, ParallelLoopState> calculate = (index, state) =>
            {
               task.UpdateStatus("Deriving " + gear.Name + " Contact Stiffness for roll angle #: " + (index + 1).ToString());
               if (!task.IsAborting)
               {
                  stiffnesses[index] = CalculateContactStiffness(gear, index, flank);
               }
               task.IncrementProgress(1);
            };
            if (DQV.Instance.UseMultithreading)
            {
               OHV.Default.For(0, count, calculate);
            }
            else
            {
               for (int index = 0; index < count; index++)
               {
                  // The loop state is not used, so null is passed.
                  calculate(index, null);
               }
            }
         }
         return stiffnesses;
      }

      /// <summary>
      /// Updates the stiffnesses of all gear rotation residuals for a flank
      /// </summary>
      /// <param name="flank"></param>
      /// <param name="progress"></param>
      public void UORT(GearFlanks flank, TaskProgress progress)
      {
         EnsureMeshBendingStiffnesses();
         using (TaskProgress task = progress.CreateNewTask("Updating Stiffness", 2L, false, false, false))
         {
            // Every residual is done for the one flank, in parallel.
            OHV.Default.ForEach(NTGT.Cast<PQU>(), residual => GetContactStiffnesses(residual, flank, task), true);
         }
      }

      /// <summary>
      /// Updates the stiffnesses of the gear rotation residuals for both flanks
      /// </summary>
      /// <param name="progress"></param>
      public void MORT(TaskProgress progress)
      {
         EnsureMeshBendingStiffnesses();
         List<GearFlanks> flanks = new List<GearFlanks> { GearFlanks.FlankA, GearFlanks.FlankB };
         // Zip pairs the first residual with FlankA and the second with FlankB, and it stops at
         // the shorter list, so at most two calculations run.
         IEnumerable<Tuple<PQU, GearFlanks>> pairs = NTGT.Zip(flanks, (residual, flank) => new Tuple<PQU, GearFlanks>((PQU)residual, flank));
         using (TaskProgress task = progress.CreateNewTask("Updating Stiffness", 4L, false, false, false))
         {
            OHV.Default.ForEach(pairs, pair => GetContactStiffnesses(pair.Item1, pair.Item2, task), true);
         }
      }

      /// <summary>
      /// Gets whether stiffnesses are held for a flank
      /// </summary>
      /// <param name="flank"></param>
      /// <returns></returns>
      public bool EORT(CylindricalFlanks flank)
      {
         if (_meshBendingStiffnessesWrtContact == null)
         {
            return false;
         }
         return _meshBendingStiffnessesWrtContact.CT(flank.DetermineGearFlanks());
      }

      /// <summary>
      /// Gets the boundaries of the contact slices
      /// </summary>
      /// <param name="rollDistance"></param>
      /// <param name="contact"></param>
      /// <param name="flank"></param>
      /// <returns></returns>
      public QYU.OWU GetContactSliceBoundaries(double rollDistance, int contact, CylindricalFlanks flank)
      {
         QYU.OWU lines = GearSet.LFFT(rollDistance, contact, flank, RVV, true, true, TheGearMeshResidual);
         return lines;
      }

      /// <summary>
      /// Gets the centres of the contact slices
      /// </summary>
      /// <param name="rollDistance"></param>
      /// <param name="contact"></param>
      /// <param name="flank"></param>
      /// <returns></returns>
      public QYU.OWU GetContactSliceCentres(double rollDistance, int contact, CylindricalFlanks flank)
      {
         QYU.OWU lines = GearSet.LFFT(rollDistance, contact, flank, RVV, false, true, TheGearMeshResidual);
         return lines;
      }

      private CylindricalGearAnalysisContactResults CalculateContactStiffness(JCU gear, int rollAngleIndex, GearFlanks flank)
      {
         DZU gearGeometry = (DZU)gear;
         WRU rotationResidual = (WRU)ECRT(gear);
         CylindricalFlanks cylindricalFlank = flank.DetermineCylindricalFlanks();
         double rollDistance = GetMeshAlignments(cylindricalFlank)[rollAngleIndex].MT.UT;
         int contactNumber = GearSet.GetContactNumber(rollDistance, RollSettingsWithOffset());
         int firstSlice = contactNumber * RVV;
         bool isOutputGear = ReferenceEquals(gear, OutputGearRotationResidual.Gear);
         CylindricalGearAnalysisContactResults stiffness = new CylindricalGearAnalysisContactResults(rotationResidual, flank, firstSlice, contactNumber, isOutputGear);
         // The contact number is worked out again without wrapping. If wrapping raised it, the
         // roll distance is moved back by whole revolutions of the input gear. For example, a
         // difference of 1 with 20 teeth and a base pitch of 5 subtracts 100.
         int unwrappedContactNumber = GearSet.GetContactNumber(rollDistance, RollSettingsWithoutWrapping());
         if (contactNumber > unwrappedContactNumber)
         {
            rollDistance -= (contactNumber - unwrappedContactNumber) * GearSet.ITGT.SYO * GearSet.ITGT.KTUT;
         }
         bool isInputGear = ReferenceEquals(gear, GearSet.ITGT);
         int contactIndex = 0;
         // Slices are filled contact by contact, so contactIndex equals contact * RVV
         // + slice. A contact number of 0 fills no slices.
         for (int contact = 0; contact < contactNumber; contact++)
         {
            QYU.OWU centres = GetContactSliceCentres(rollDistance, contact, cylindricalFlank);
            QYU.OWU boundaries = GetContactSliceBoundaries(rollDistance, contact, cylindricalFlank);
            for (int slice = 0; slice < RVV; slice++)
            {
               // The input gear takes the input points and any other gear takes the output points.
               UZP centre = isInputGear ? centres.DT[slice].NT : centres.DT[slice].OT;
               QZP position = gearGeometry.GetPosition(GearSet, centre.Y, centre.X, cylindricalFlank);
               SGU contactSlice = stiffness.DLQT(contactIndex);
               contactSlice.LJIT = position;
               contactSlice.GXQT = contact;
               contactSlice.DXQT = slice;
               UZP start = isInputGear ? boundaries.DT[slice].NT : boundaries.DT[slice].OT;
               // Boundaries hold one more point than centres; slice i runs from boundary i to
               // boundary i + 1.
               UZP end = isInputGear ? boundaries.DT[slice + 1].NT : boundaries.DT[slice + 1].OT;
               contactSlice.NKQT = new EBM(start, end);
               contactIndex++;
            }
         }
         // The compliances between the contact slices come from the gear's bending stiffness, the
         // reduced compliance of its FE model under unit loads.
         stiffness.HXQT(rotationResidual.EXQT);
         return stiffness;
      }
                  
      #endregion
   }
}
