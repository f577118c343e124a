/*
 * Models one point of local ease-off between a gear flank and the pinion flank, using two contact
 * lines and transforms supplied by a UGD. RECTIFICATION is built from the transmission error and
 * ease-off angle, and RECTIFICATION2 from an offset. Their product maps points and directions into
 * the basic frame, and a rotation by the local ease-off profile angle maps them further. The first
 * constructor finds the start line on the gear flank, then set_Contact_Lines maps it through these
 * transforms, finds the matching pinion contact line and derives the angle and distances. The
 * second constructor takes both lines ready-made and skips that search.
 */
using System;
using CALLEMEX.Utility;

namespace CALLEMEX
{
	public sealed class WTD
	{
		private double m_Local_Ease_Off_Profile_Angle_In_Rad;

		private double m_Basic_Gear_Angular_Position_In_Rad;

		private double m_Gear_Root_To_Tooth_Initial_Contact_D;

		private double m_Gear_Root_To_Tooth_Final_Contact_D;

		private double m_Transmission_Error_for_Local_Ease_off_In_Rad;

		private KNM m_Start_Of_Active_Profile_WRT_Contact_Line;

		private KNM m_End_Of_Active_Profile_WRT_Contact_Line;

		private UGD m_GearMan;

		/// <summary>
		/// Readonly and set only by the first constructor. With the second constructor both stay 0,
		/// so RECTIFICATION uses angle 0 and RECTIFICATION2 uses offset 0.
		/// </summary>
		private readonly double m_Ease_Off_Offset;

		private readonly double m_Ease_Off_Angle;

		public QZP StickPerp_1
		{
			get
			{
				return Start_Of_Active_Profile_WRT_Contact_Line.UM;
			}
		}

		public EZP StickVec_1
		{
			get
			{
				return Start_Of_Active_Profile_WRT_Contact_Line.JM;
			}
		}

		/// <summary>
		/// These getters dereference the end line, which is null when set_Contact_Lines found no
		/// pinion contact line.
		/// </summary>
		public QZP StickPerp_2
		{
			get
			{
				return End_Of_Active_Profile_WRT_Contact_Line.UM;
			}
		}

		public EZP StickVec_2
		{
			get
			{
				return End_Of_Active_Profile_WRT_Contact_Line.JM;
			}
		}

		public double Local_Ease_Off_Profile_Angle_In_Rad
		{
			get
			{
				return this.m_Local_Ease_Off_Profile_Angle_In_Rad;
			}
			set
			{
				this.m_Local_Ease_Off_Profile_Angle_In_Rad = value;
			}
		}

		public double Basic_Gear_Angular_Position_In_Rad
		{
			get
			{
				return this.m_Basic_Gear_Angular_Position_In_Rad;
			}
			set
			{
				this.m_Basic_Gear_Angular_Position_In_Rad = value;
			}
		}

		public double Gear_Root_To_Tooth_Initial_Contact_D
		{
			get
			{
				return this.m_Gear_Root_To_Tooth_Initial_Contact_D;
			}
			set
			{
				this.m_Gear_Root_To_Tooth_Initial_Contact_D = value;
			}
		}

		public double Gear_Root_To_Tooth_Final_Contact_D
		{
			get
			{
				return this.m_Gear_Root_To_Tooth_Final_Contact_D;
			}
			set
			{
				this.m_Gear_Root_To_Tooth_Final_Contact_D = value;
			}
		}

		public double Transmission_Error_for_Local_Ease_off_In_Rad
		{
			get
			{
				return this.m_Transmission_Error_for_Local_Ease_off_In_Rad;
			}
			set
			{
				this.m_Transmission_Error_for_Local_Ease_off_In_Rad = value;
			}
		}

		public KNM Start_Of_Active_Profile_WRT_Contact_Line
		{
			get
			{
				return this.m_Start_Of_Active_Profile_WRT_Contact_Line;
			}
			set
			{
				this.m_Start_Of_Active_Profile_WRT_Contact_Line = value;
			}
		}

		public KNM End_Of_Active_Profile_WRT_Contact_Line
		{
			get
			{
				return this.m_End_Of_Active_Profile_WRT_Contact_Line;
			}
			set
			{
				this.m_End_Of_Active_Profile_WRT_Contact_Line = value;
			}
		}

		public UGD GearManufacture
		{
			get
			{
				return this.m_GearMan;
			}
			set
			{
				this.m_GearMan = value;
			}
		}

		/// <summary>
		/// The pinion rotation of this contact (the transmission error argument).
		/// </summary>
		public double KT
		{
			get
			{
				return Transmission_Error_for_Local_Ease_off_In_Rad;
			}
		}

		/// <summary>
		/// The wheel roll angle of this contact (the ease-off profile angle).
		/// </summary>
		public double CT
		{
			get
			{
				return Local_Ease_Off_Profile_Angle_In_Rad;
			}
		}

		public UGD NT
		{
			get
			{
				return GearManufacture;
			}
		}

		/// <summary>
		/// The wheel flank point that bounds the contact (the end of the active profile).
		/// </summary>
		public KNM PT
		{
			get
			{
				return End_Of_Active_Profile_WRT_Contact_Line;
			}
		}

		/// <summary>
		/// Returns the absolute ratio num2/num3. num2 is the X component of v2 × s2. num3 takes the
		/// cross product of s1, raised in Z by the grinding height plus offset, with v1, and mixes
		/// its X and Y components by the root angle. For example, s2=(0,1,0), v2=(0,0,1),
		/// s1=(0,1,0), v1=(0,0,1), zero height and root angle give |-1/1| = 1. If num3 is 0 the
		/// result is infinity or NaN.
		/// </summary>
		public double Local_Ease_Off
		{
			get
			{
				QZP s1 = PointDefiningEaseOffProfileWRTBasic;
				EZP v1 = Local_Basic_Ease_Off_Direction;
				QZP s2 = PointDefiningEaseOffProfileAtEndOfActiveProfile;
				EZP v2 = InclinedLineOfPointsDefiningEaseOffProfile;
				double num = GearManufacture.MachineSettings.GrindingHeight + m_Ease_Off_Offset;
				double num2 = -s2.Y * v2.Z + s2.Z * v2.Y;
				double num3 = (s1.Y * v1.Z - (s1.Z + num) * v1.Y) * Math.Cos(GearManufacture.RootAngle) - ((s1.Z + num) * v1.X - s1.X * v1.Z) * Math.Sin(GearManufacture.RootAngle);
				return Math.Abs(num2 / num3);
			}
		}

		public WTD(UGD gear, double transmissionError, double calcPointLoadedRootRotation, double gearRootToToothContactInitialDistance, double gearRootToToothFinalContactDistance, double easeOffProfileRollAngle, bool includeHiConeDExtension)
		{
			this.m_Transmission_Error_for_Local_Ease_off_In_Rad = transmissionError;
			GearManufacture = gear;
			// The start line is taken on the gear flank at the loaded root rotation and initial
			// distance. set_Contact_Lines then needs it in place, so this must come first.
			this.m_Start_Of_Active_Profile_WRT_Contact_Line = GearManufacture.GearFlank.GetContactLine(calcPointLoadedRootRotation, gearRootToToothContactInitialDistance);
			this.m_Ease_Off_Angle = easeOffProfileRollAngle;
			// The final-contact distance argument becomes the ease-off offset used by
			// RECTIFICATION2, not the Gear_Root_To_Tooth_Final_Contact_D value.
			this.m_Ease_Off_Offset = gearRootToToothFinalContactDistance;
			set_Contact_Lines(includeHiConeDExtension);
		}

		public WTD(UGD gear, double transmissionError, KNM startActive, double easeOffAngle, KNM endActive)
		{
			this.m_Transmission_Error_for_Local_Ease_off_In_Rad = transmissionError;
			this.m_Start_Of_Active_Profile_WRT_Contact_Line = startActive;
			this.m_GearMan = gear;
			this.m_Local_Ease_Off_Profile_Angle_In_Rad = easeOffAngle;
			this.m_End_Of_Active_Profile_WRT_Contact_Line = endActive;
		}

		public void set_Contact_Lines(bool includeHiConeDExtension)
		{
			QZP startPoint = StickPerp_1;
			// If no valid start point or direction exists, the three derived values are marked
			// NaN. The end line and angle are then left unchanged.
			if (JZP.IsNaN(startPoint) || JZP.IsNaN(StickVec_1))
			{
				Gear_Root_To_Tooth_Initial_Contact_D = (Gear_Root_To_Tooth_Final_Contact_D = (Basic_Gear_Angular_Position_In_Rad = double.NaN));
				return;
			}
			QZP basicPoint = PointDefiningEaseOffProfileWRTBasic;
			// The rotation uses the current local ease-off angle. From the first constructor that
			// angle is still 0, because it is only assigned further down.
			QZP rotatedPoint = ToEaseOffRotation(basicPoint);
			this.m_End_Of_Active_Profile_WRT_Contact_Line = GearManufacture.PinionFlank.FindContactLine(rotatedPoint, false);
			// An end line that is null or whose pair lies outside the pinion active region
			// (tolerance 1e-9) is rejected. The end line field keeps whatever was found.
			if (End_Of_Active_Profile_WRT_Contact_Line == null || !GearManufacture.PinionActiveRegion.Contains(new UZP(End_Of_Active_Profile_WRT_Contact_Line.LU, End_Of_Active_Profile_WRT_Contact_Line.WU), 1E-09))
			{
				Gear_Root_To_Tooth_Initial_Contact_D = (Gear_Root_To_Tooth_Final_Contact_D = (Basic_Gear_Angular_Position_In_Rad = double.NaN));
				return;
			}
			EZP basicDirection = Local_Basic_Ease_Off_Direction;
			// The difference of the two points' atan(Z/Y) values, each in (-π/2, π/2). For
			// example, an end point with Z/Y=1 and a basic point with Z/Y=0 give π/4 ≈ 0.785. A Y
			// of 0 gives ±π/2, or NaN when Z is also 0.
			this.m_Local_Ease_Off_Profile_Angle_In_Rad = Math.Atan(StickPerp_2.Z / StickPerp_2.Y) - Math.Atan(basicPoint.Z / basicPoint.Y);
			// InclinedLineOfPointsDefiningEaseOffProfile rotates by the angle just assigned, so
			// this step must follow it.
			EZP unitVector = EZP.Multiply(basicDirection, InclinedLineOfPointsDefiningEaseOffProfile);
			Gear_Root_To_Tooth_Initial_Contact_D = JZP.Magnitude(unitVector);
			// Without the extension, the final distance and angular position keep their earlier
			// values, which are 0 from construction.
			if (includeHiConeDExtension)
			{
				EZP endNormal = EndOfActiveProfileNormal;
				unitVector = EZP.Multiply(endNormal, InclinedLineOfPointsDefiningEaseOffProfile);
				this.m_Gear_Root_To_Tooth_Final_Contact_D = JZP.Dot(unitVector, basicDirection);
				this.m_Basic_Gear_Angular_Position_In_Rad = JZP.Dot(endNormal, basicDirection);
			}
		}

		/// <summary>
		/// Each of these transforms is rebuilt from GearManufacture on every access, so later
		/// changes to the angle or gear are picked up.
		/// </summary>
		public BBP RECTIFICATION
		{
			get
			{
				return GearManufacture.TransformAt(Transmission_Error_for_Local_Ease_off_In_Rad, m_Ease_Off_Angle);
			}
		}

		public BBP RECTIFICATION2
		{
			get
			{
				return GearManufacture.OffsetTransform(m_Ease_Off_Offset);
			}
		}

		public BBP Basic_Gear_Definition_CurrentGear_CurrentFace_Transit
		{
			get
			{
				return GearManufacture.RotationTransform(Local_Ease_Off_Profile_Angle_In_Rad);
			}
		}

		public QZP ToHypoid(in QZP point)
		{
			QZP lhv = QZP.Multiply(RECTIFICATION, point);
			return lhv;
		}

		/// <summary>
		/// Maps into the basic frame through the product of RECTIFICATION2 and RECTIFICATION.
		/// FromBasic inverts the same product, so FromBasic(ToBasic(p)) returns p up to rounding.
		/// </summary>
		public QZP ToBasic(in QZP point)
		{
			QZP lhv = QZP.Multiply(BBP.Multiply(RECTIFICATION2, RECTIFICATION), point);
			return lhv;
		}

		public EZP ToBasic(in EZP direction)
		{
			EZP lhv = EZP.Multiply(BBP.Multiply(RECTIFICATION2, RECTIFICATION), direction);
			return lhv;
		}

		public QZP FromHypoid(in QZP point)
		{
			QZP lhv = QZP.Multiply(RECTIFICATION.Inverse(), point);
			return lhv;
		}

		public QZP FromBasic(in QZP point)
		{
			QZP lhv = QZP.Multiply(BBP.Multiply(RECTIFICATION2, RECTIFICATION).Inverse(), point);
			return lhv;
		}

		/// <summary>
		/// Undoes ToEaseOffRotation by inverting the same rotation.
		/// </summary>
		public QZP FromEaseOffRotation(in QZP point)
		{
			QZP lhv = QZP.Multiply(Basic_Gear_Definition_CurrentGear_CurrentFace_Transit.Inverse(), point);
			return lhv;
		}

		public EZP FromEaseOffRotation(in EZP direction)
		{
			EZP lhv = EZP.Multiply(Basic_Gear_Definition_CurrentGear_CurrentFace_Transit.Inverse(), direction);
			return lhv;
		}

		public QZP ToEaseOffRotation(in QZP point)
		{
			QZP lhv = QZP.Multiply(Basic_Gear_Definition_CurrentGear_CurrentFace_Transit, point);
			return lhv;
		}

		/// <summary>
		/// The start line's point moved into the basic frame; set_Contact_Lines and Local_Ease_Off
		/// both take their start point from here.
		/// </summary>
		public QZP PointDefiningEaseOffProfileWRTBasic
		{
			get
			{
				QZP start = StickPerp_1;
				QZP z = ToBasic(start);
				return z;
			}
		}

		public QZP PointDefiningBasicEaseOffProfileWRTBasic
		{
			get
			{
				QZP basicPoint = PointDefiningEaseOffProfileWRTBasic;
				QZP z = ToEaseOffRotation(basicPoint);
				return z;
			}
		}

		/// <summary>
		/// The start line's direction mapped by the same product as ToBasic, so it stays consistent
		/// with the point above.
		/// </summary>
		public EZP Local_Basic_Ease_Off_Direction
		{
			get
			{
				EZP z = EZP.Multiply(BBP.Multiply(RECTIFICATION2, RECTIFICATION), StickVec_1);
				return z;
			}
		}

		/// <summary>
		/// Unlike the start point, the end point is taken out of the ease-off rotation rather than
		/// into the basic frame.
		/// </summary>
		public QZP PointDefiningEaseOffProfileAtEndOfActiveProfile
		{
			get
			{
				QZP end = StickPerp_2;
				QZP z = FromEaseOffRotation(end);
				return z;
			}
		}

		/// <summary>
		/// Rotates the end direction back by the local ease-off angle, so its value depends on the
		/// angle set in set_Contact_Lines.
		/// </summary>
		public EZP InclinedLineOfPointsDefiningEaseOffProfile
		{
			get
			{
				EZP z = StickVec_2.Rotate(-Local_Ease_Off_Profile_Angle_In_Rad);
				return z;
			}
		}

		public EZP StartOfActiveProfileNormalWRTBasic
		{
			get
			{
				EZP z = EZP.Multiply(BBP.Multiply(RECTIFICATION2, RECTIFICATION), Start_Of_Active_Profile_WRT_Contact_Line.EM);
				return z;
			}
		}

		/// <summary>
		/// The end line's EM mapped back through the inverse ease-off rotation.
		/// </summary>
		public EZP EndOfActiveProfileNormal
		{
			get
			{
				EZP z = EZP.Multiply(Basic_Gear_Definition_CurrentGear_CurrentFace_Transit.Inverse(), End_Of_Active_Profile_WRT_Contact_Line.EM);
				return z;
			}
		}

		/// <summary>
		/// Reads the start contact line's LU and WU; the two StartOfActiveProfile properties below
		/// read the end line's.
		/// </summary>
		public double EndOfActiveProfile_SurfaceD_On_Convex
		{
			get
			{
				return Start_Of_Active_Profile_WRT_Contact_Line.LU;
			}
		}

		public double EndOfActiveProfile_SurfaceD_On_Concave
		{
			get
			{
				return Start_Of_Active_Profile_WRT_Contact_Line.WU;
			}
		}

		public double StartOfActiveProfile_SurfaceD_On_Convex
		{
			get
			{
				return End_Of_Active_Profile_WRT_Contact_Line.LU;
			}
		}

		public double StartOfActiveProfile_SurfaceD_On_Concave
		{
			get
			{
				return End_Of_Active_Profile_WRT_Contact_Line.WU;
			}
		}

		/// <summary>
		/// Boundary checks use the end line's pair against the pinion flank; the two below use the
		/// start line's pair against the gear flank.
		/// </summary>
		public bool EndOfActiveProfileWillBeAPointOnPinionToChangeTHD_On_Concave
		{
			get
			{
				return GearManufacture.PinionFlank.IsOnConcaveBoundary(End_Of_Active_Profile_WRT_Contact_Line.LU, End_Of_Active_Profile_WRT_Contact_Line.WU);
			}
		}

		public bool EndOfActiveProfileWillBeAPointOnPinionToChangeTHD_On_Convex
		{
			get
			{
				return GearManufacture.PinionFlank.IsOnConvexBoundary(End_Of_Active_Profile_WRT_Contact_Line.LU, End_Of_Active_Profile_WRT_Contact_Line.WU);
			}
		}

		public bool StartOfActiveProfile_WillBeAPointOnGearToChangeTHD_On_Convex
		{
			get
			{
				return GearManufacture.GearFlank.IsOnConvexBoundary(Start_Of_Active_Profile_WRT_Contact_Line.LU, Start_Of_Active_Profile_WRT_Contact_Line.WU);
			}
		}

		public bool StartOfActiveProfile_WillBeAPointOnGearToChangeTHD_On_Concave
		{
			get
			{
				return GearManufacture.GearFlank.IsOnConcaveBoundary(Start_Of_Active_Profile_WRT_Contact_Line.LU, Start_Of_Active_Profile_WRT_Contact_Line.WU);
			}
		}

		public UZP PoingOfSuddenTHDChangeOnPinionOnThCLRoot
		{
			get
			{
				return new UZP(StartOfActiveProfile_SurfaceD_On_Convex, StartOfActiveProfile_SurfaceD_On_Concave);
			}
		}

		public bool PointOfSuddenTHDChangeOnThEaseOffLineIsSame
		{
			get
			{
				// True only when the start pair lies in the gear active region and the end pair
				// lies in the pinion active region, both with tolerance 1e-8. If the gear test
				// fails, the pinion test is skipped.
				bool pOH = GearManufacture.GearActiveRegion.Contains(new UZP(EndOfActiveProfile_SurfaceD_On_Convex, EndOfActiveProfile_SurfaceD_On_Concave), 1E-08) && GearManufacture.PinionActiveRegion.Contains(new UZP(StartOfActiveProfile_SurfaceD_On_Convex, StartOfActiveProfile_SurfaceD_On_Concave), 1E-08);
				return pOH;
			}
		}
	}
}
