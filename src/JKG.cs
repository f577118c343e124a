/*
 * Collects UXG duty cycles for one JRG group and reports combined values over them. The
 * constructor registers this object with the group through MSTT, and Dispose unregisters it
 * through ESTT on whichever group CDGT holds at that moment. FGO accepts a duty cycle only when
 * its MFW.QHL is true and forwards its DCU to the group. RDGT narrows KDGT to duty cycles with
 * results, and every normalized safety factor reduces the RDGT values through XBP.HG. FDGT takes
 * the longest duration, and updateStatus gathers the group's errors for the distinct MFW values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility.Property;
using System.ComponentModel;

namespace CALLEMEX
{
    /// <summary>
    /// Contains all the gear implementations for a duty cycle. This is a summary page for all the
    /// duty cycles within a gear set group.
    /// </summary>
    [Description("Gear Set Group Duty Cycle")]
    public sealed class JKG : HDV, IDisposable
    {
        string analysisName;
        JRG gearSetGroup;
        public JKG(string P, JRG TT)
        {
            gearSetGroup = TT;

            // Registration happens before the name is stored, so the group sees this object with
            // its name still null.
            this.gearSetGroup.MSTT(this);

            this.analysisName = P;
        }

        public void Dispose()
        {
            // Because CDGT has a public setter, this unregisters from the current group, which may
            // not be the one passed to the constructor.
            this.CDGT.ESTT(this);
        }

        public void QDGT()
        {

            // KDGT returns the same list that is changed inside the loop, so the loop iterates
            // over a copy. Each duty cycle is removed before it is disposed.
            foreach (var item in new List<UXG>(KDGT))
            {
                dutyCycles.Remove(item);
                item.Dispose();
            }

            this.Dispose();
        }

        public override string Name
        {
            get
            {
                return "Gear Set Summary";
            }
        }

        const string RatingDutyCyclesTitle = "Rating Duty Cycles";


        List<UXG> dutyCycles = new List<UXG>();

        [NamedObjectList("Loaded Rating Duty Cycles", DoNotInspectDerivedPropertyReturnTypes = true)]
        [Browsable(false)]
        public IReadOnlyList<UXG> RDGT
        {
            get
            {

                // Keeps a duty cycle only when MFW.EHGT() is false and at least one item of one of
                // its meshes has GQB set. A new list is built on each read.
                return KDGT.Where(dutyCycle => !dutyCycle.MFW.EHGT() && dutyCycle.JTGT.SelectMany(mesh => mesh.ZFGT).Any(item => item.GQB)).ToList();
            }
        }


        [NamedObjectList(RatingDutyCyclesTitle, DoNotInspectDerivedPropertyReturnTypes = true), Browsable(false)]
        public IReadOnlyList<UXG> KDGT { get { return dutyCycles; } }

        public JRG CDGT
        {
            get
            {
                return gearSetGroup;
            }
            set
            {
                gearSetGroup = value;
            }
        }



        [SFL("Analysis Name", Shorthand = "Analysis")]
        [Browsable(false)]
        public string DXW
        {
            get { return analysisName; }
            set { analysisName = value; }
        }


        /// <summary>
        /// Add one duty cycle to this group.
        /// </summary>
        public void FGO(DCU P)
        {


            // The == true comparison means nothing happens unless QHL is true. This overload only
            // forwards the DCU to the group and does not add anything to this object's list.
            if (P.QHL == true)
            {
                this.CDGT.FGO(P);


            }

        }

        /// <summary>
        /// Add one duty cycle to this group.
        /// </summary>
        public void FGO(UXG P)
        {
            // A null argument is ignored. There is no duplicate check, so adding the same UXG
            // twice lists it twice.
            if (P != null && P.MFW.QHL == true)
            {
                this.CDGT.FGO(P.MFW);
                this.dutyCycles.Add(P);
            }


        }

        /// <summary>
        /// Returns the duration of this group.
        /// </summary>
        [SFL("Total Duration", MeasurementType.Time)]
        public double FDGT
        {
            get
            {
                double duration = 0;
                // The result is the largest duration, not the sum. For example, durations of 10
                // and 25 give 25, and an empty list gives 0.
                foreach (UXG dutyCycle in this.KDGT)
                {
                    duration = Math.Max(duration, dutyCycle.FDGT);

                }
                return duration;
            }
        }



        /// <summary>
        /// The status for this analysis
        /// </summary>
        protected override void updateStatus(HAL status)
        {
            var error = new HAL();

            // Errors are collected into a fresh HAL first and then merged into status. Distinct
            // keeps a DCU shared by several duty cycles from being checked twice.
            this.CDGT.GXV(error, this.KDGT.Select(dutyCycle => dutyCycle.MFW).Distinct());

            status.FZRG(error);
        }

        [SFL("Normalized Safety Factor for Fatigue and Static", MeasurementType.Ratio)]
        [Description("The minimum of contact and bending safety factors normalised against the requirement for both static and fatigue failure")]
        public double XDGT
        {
            get
            {
                // Takes the smaller of the static and fatigue values; for example, 1.2 and 0.9
                // give 0.9.
                return Math.Min(this.IDGT, this.ADGT);
            }
        }
        [Description("The minimum of contact and bending safety factors normalised against the requirement for fatigue failure")]
        [SFL("Normalized Safety Factor for Fatigue", MeasurementType.Ratio)]
        public double ADGT
        {
            get
            {
                // Only the duty cycles in RDGT contribute, so those without results do not affect
                // this value or the similar values below.
                return XBP.HG(this.RDGT.Select(dutyCycle => dutyCycle.ADGT).ToArray());
            }
        }
        [Description("The minimum of contact and bending safety factors normalised against the requirement for static failure")]
        [SFL("Normalized Safety Factor for Static", MeasurementType.Ratio)]
        public double IDGT
        {
            get
            {
                return XBP.HG(this.RDGT.Select(dutyCycle => dutyCycle.IDGT).ToArray());
            }
        }
        [Description("The minimum of bending safety factors normalised against the requirement for fatigue failure")]
        [SFL("Normalized Bending Safety Factor for Fatigue", MeasurementType.Ratio)]
        public double PDGT
        {
            get
            {
                return XBP.HG(this.RDGT.Select(dutyCycle => dutyCycle.PDGT).ToArray());
            }
        }
        [SFL("Normalized Bending Safety Factor for Static", MeasurementType.Ratio)]
        [Description("The minimum of bending safety factors normalised against the requirement for static failure")]
        public double NDGT
        {
            get
            {
                return XBP.HG(this.RDGT.Select(dutyCycle => dutyCycle.NDGT).ToArray());
            }
        }
        [SFL("Normalized Contact Safety Factor for Fatigue", MeasurementType.Ratio)]
        [Description("The minimum of contact safety factors normalised against the requirement for fatigue failure")]
        public double ODGT
        {
            get
            {
                return XBP.HG(this.RDGT.Select(dutyCycle => dutyCycle.ODGT).ToArray());
            }
        }
        [SFL("Normalized Contact Safety Factor for Static", MeasurementType.Ratio)]
        [Description("The minimum of contact safety factors normalised against the requirement for static failure")]
        public double VDGT
        {
            get
            {
                return XBP.HG(this.RDGT.Select(dutyCycle => dutyCycle.VDGT).ToArray());
            }
        }
    }
}
