/*
 * Presents a plastic gear material's S-N curves (stress against load cycles) for bending and
 * contact, and reports status messages about where each curve's data comes from. Display-only
 * inputs (flank and root temperature, life cycles and lubricant) are passed to the wrapped
 * PlasticMaterialSpecification to compute sample stress numbers and generated tables. When the
 * material uses a custom curve, the stored damage table is returned instead and can be resized.
 * The generated 28-point tables are reduced to 4-row damage tables, and those damage tables drive
 * logFunction and reverseLogFunction, which interpolate over log10 of the cycle count in either
 * direction. Which properties are read-only or hidden, and which messages appear, depend on the
 * custom flags and the material type.
 */
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Materials;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Translation;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Xml;

namespace CALLEMEX
{
    /// <summary>
    /// Holds a material reference plus display inputs. Nearly every output is recomputed from the
    /// material on each get; the only state kept between calls is the pair of custom damage lists,
    /// which are filled lazily.
    /// </summary>
    [Description("Plastic SN Curve")]
    public class PlasticSNCurve : CALLEMEX.Utility.CALLEMEXObjectBase
    {
        /// <summary>
        /// Backs PlasticGearMaterial. The derived getters, the table generators and the read-only
        /// and reporting rules all call into it, so it must be set before any of them is read.
        /// </summary>
        private PlasticMaterialSpecification plasticSNCurve;   

        [Property("Lubricant")]
        private CALLEMEX.Materials.VDI2736LubricantType lubricant;

        /// <summary>
        /// Default of 40 shown until changed; only the contact-side calculations read it, through
        /// FlankTemp.
        /// </summary>
        [Property("FlankTemperature")]
        private double flankTemp = 40d;

        /// <summary>
        /// Default of 40; the bending-side calculations read it through RootTemp.
        /// </summary>
        [Property("RootTemperature")]
        private double rootTemp = 40d;

        /// <summary>
        /// Default of 1e6 cycles, used by NSN and ASNcontact as the life at which the sample stress
        /// numbers are evaluated.
        /// </summary>
        [Property("LifeCycles")]
        private double lifeCycles = 1000000d;

        /// <summary>
        /// Custom bending damage table. It is only read or changed while the material uses a custom
        /// bending curve, and it is refilled with four generated points whenever it is found null
        /// or empty.
        /// </summary>
        [Property("BendingStressCycleDataforDamageTables")]
        private List<PlasticBendingStressCycle> bendingStressCycleDataForDamage = new List<PlasticBendingStressCycle>();

        /// <summary>
        /// Custom contact damage table, kept under the same rules as the bending list but keyed on
        /// the custom contact flag.
        /// </summary>
        [Property("ContactStressCycleDataforDamageTables")]
        private List<PlasticContactStressCycle> contactStressCycleDataForDamage = new List<PlasticContactStressCycle>();

        public PlasticSNCurve()
        {
        }

        /// <summary>
        /// Copies the [Property] fields and the material from another instance, so any other new
        /// state that must survive a copy needs that attribute.
        /// </summary>
        public PlasticSNCurve(PlasticSNCurve other)
        {
            PropertyCopier.SetProperties<PlasticSNCurve>(this, other);
            plasticSNCurve = other.plasticSNCurve;
        }

        /// <summary>
        /// Raised by updateStatus when either of the displayed stress-cycle tables has fewer than
        /// two rows.
        /// </summary>
        private static readonly TranslatableString0Parameters incorrectNumberOfRowsError = "The entered number of rows is not acceptable. At least 2 data points must be specified!";
        private static readonly TranslatableString0Parameters petBendingCurveInfo = "The bending SN Curve for PET was given in VDI 2736 Part 2 for very specific conditions (with oil lubrication and 60&#176;C root temperature). Because of lack of available data, the same curve is used for other temperatures and lubricant types in MASTA. The user may choose to use a custom Bending SN Curve or specify the Nominal Stress Number (Bending) of PET if they have obtained accurate data that correspond to the operating conditions of their application.";
        private static readonly TranslatableString0Parameters peHmwBendingCurveInfo = "The bending SN Curve for PE_HMW was given in VDI 2736 Part 2 for very specific conditions (with water-oil emulsion lubrication and 50&#176;C root temperature). Because of lack of available data, the same curve is used for other temperatures and lubricant types in MASTA. The user may choose to use a custom Bending SN Curve or specify the Nominal Stress Number (Bending) of PE_HMW if they have obtained accurate data that correspond to the operating conditions of their application.";
        private static readonly TranslatableString0Parameters pomContactWarning = "According to VDI 2736-2: 2014, there is normally no need for an analysis of the flank load-carrying (Contact) capacity for POM gears. This is because the tooth root load-carrying (Bending) capacity is a crucial factor in lubricated gears made of POM and having a conventional geometry while wear is of decisive importance for dry-running POM gears. Hence, the Allowable Stress Number (Contact) of POM is set to infinity in MASTA. The user, however, may choose to specify a different value for Allowable Stress Number (Contact) or use a custom Contact SN Curve to carry out contact fatigue rating.";
        private static readonly TranslatableString0Parameters pa12GMeltingTemperatureWarning = "VDI 2736-1 does not give a specific value for the melting temperature of PA12G. The value 185&#176;C was obtained from an external technical report. The user may override this value.";
        private static readonly TranslatableString0Parameters paiMeltingTemperatureWarning = "PAI does not melt hence its melting temperature is set to infinity in MASTA.";
        /// <summary>
        /// Every message that takes one parameter receives the material type name, built in
        /// updateStatus from PlasticMaterialType.ToString().
        /// </summary>
        [ParameterDescription("Plastic Gear Material")]
        private static readonly TranslatableString1Parameter dryRunningContactWarning = "According to VDI 2736-2: 2014, there is normally no need for an analysis of the flank load-carrying (Contact) capacity for Dry-Running Plastic Gears because wear failure would be of decisive importance. Hence, the Allowable Stress Number (Contact) for such case is set to infinity in MASTA. The user, however, may choose to use a custom Contact SN Curve or specify a value for the Allowable Stress Number (Contact) of {0} to carry out a contact fatigue rating.";
        [ParameterDescription("Plastic Gear Material")]
        private static readonly TranslatableString1Parameter contactCurveLubricantInfo = "The contact SN Curve data for {0} is available in VDI 2736 Part 2 only for when the lubricant is either oil or grease. For other types of lubrication, a random value of 20 MPa was chosen for the Allowable Stress Number (Contact). The user may choose to use a custom Contact SN Curve or specify a value for the Allowable Stress Number (Contact) of {0}.";
        [ParameterDescription("Plastic Gear Material")]
        private static readonly TranslatableString1Parameter bendingCurveExternalSourceWarning = "The bending SN Curve data for {0} is not available in VDI 2736 Part 2, it was obtained mainly from Victrex material guide.";
        [ParameterDescription("Plastic Gear Material")]
        private static readonly TranslatableString1Parameter bendingCurveUnavailableInfo = "The bending SN Curve data for {0} is not available in VDI 2736 Part 2. A random value of 20 MPa was chosen for the Nominal Stress Number (Bending). The user may choose to use a custom Bending SN Curve or specify a value for the Nominal Stress Number (Bending) of {0}.";
        [ParameterDescription("Plastic Gear Material")]
        private static readonly TranslatableString1Parameter contactCurveUnavailableInfo = "The contact SN Curve data for {0} is not available in VDI 2736 Part 2. A random value of 20 MPa was chosen for the Allowable Stress Number (Contact). The user may choose to use a custom Contact SN Curve or specify a value for the Allowable Stress Number (Contact) of {0}.";
        [ParameterDescription("Plastic Gear Material")]
        private static readonly TranslatableString1Parameter heatConductivityWarning = "VDI 2736-1 does not give a specific value for the Heat Conductivity of {0}. The value 0.23 which corresponds to the materials PA66, PA12 & PA66_GF30 was also adopted for material {0} in MASTA. The user may override this value.";
        [ParameterDescription("Plastic Gear Material")]
        private static readonly TranslatableString1Parameter glassTransitionTemperatureWarning = "VDI 2736-1 does not give a specific value for the Glass Transition Temperature of {0} in normal air conditions. The value 45&#176;C which corresponds to PA12 in vacuum conditions was used instead. The user may override this value.";

        [PropertyDisplayText("Flank Temperature", MeasurementType.TemperatureDifference)]
        [Description("This is for display purposes only. It does not set the flank temperature to the chosen value. This is just to show the influence of flank temperature on the contact S-N curve.")]
        public virtual double FlankTemp
        {
            get
            {
                return flankTemp;
            }
            set
            {
                // Only stores the value and raises the change notification; ASNcontact and the
                // generated contact tables read it again on their next access.
                flankTemp = value;
                this.onPropertyChanged();
            }
        }

        [PropertyDisplayText("Note 1")]
        public string User_Note_06
        {
            get
            {
                return "The values of the properties to the left cannot be specified from this table. These properties are for display purposes only i.e. to examine their influence on the damage SN curve of the plastic material.";
            }
        }

        [PropertyDisplayText("Note 2")]
        public string User_Note_07
        {
            get
            {
                return "The contact and bending damage curves in this window are not the final curves for the plastic material chosen, unless they are custom. This is because the final curves are dependent on the actual lubrication used and the calculated flank/root temperatures. The actual SN curves are reported in the rating results.";
            }
        }

        [Description("This is for display purposes only. It does not set the root temperature to the chosen value. This is just to show the influence of root temperature on the bending S-N curve.")]
        [PropertyDisplayText("Root Temperature", MeasurementType.TemperatureDifference)]
        public virtual double RootTemp
        {
            get
            {
                return rootTemp;
            }
            set
            {
                // Root temperature feeds NSN, ASN and the generated bending tables on their next
                // read.
                rootTemp = value;
                this.onPropertyChanged();
            }
        }

        [PropertyDisplayText("Life Cycles", MeasurementType.Cycles)]
        [Description("This is for display purposes only. It does not set the number of cycles to the chosen value. This is just to show the influence of cycles on the allowable bending and contact stresses of plastic.")]
        public virtual double LifeCycles
        {
            get
            {
                return lifeCycles;
            }
            set
            {
                // Life cycles only affect NSN and ASNcontact; the generated tables use fixed cycle
                // counts of their own.
                lifeCycles = value;
                this.onPropertyChanged();
            }
        }

        [Description("This value is to display the influence of lubrication and temperature on the Nominal Stress Number (Bending). The actual value is reported with the other rating results after the operating conditions have been specified and the tooth root temperature is calculated.")]
        [PropertyDisplayText("Nominal Stress Number (Bending)", "&sigma;<sub>F lim</sub>", MeasurementType.Stress)]
        public double NSN => plasticSNCurve.CalculateAStressBending(RootTemp, LifeCycles);

        [Description("This value is to display the influence of lubrication and temperature on the Allowable Stress Number (Bending). The actual value is reported with the other rating results after the operating conditions have been specified and the tooth root temperature is calculated.")]
        [PropertyDisplayText("Allowable Stress Number (Bending)", "&sigma;<sub>FE</sub>", MeasurementType.Stress)]
        public double ASN => 2d * NSN;

        [Description("This value is to display the influence of lubrication and temperature on the Allowable Stress Number (Contact). The actual value is reported with the other rating results after the operating conditions have been specified and the tooth flank temperature is calculated.")]
        [PropertyDisplayText("Allowable Stress Number (Contact)", "&sigma;<sub>FH</sub>", MeasurementType.Stress)]
        public double ASNcontact => plasticSNCurve.CalculateAStressContact(FlankTemp, LifeCycles, Lubricant);

        [PropertyDisplayText("Lubricant")]
        [Description("This is for display purposes only. It does not set the type of lubricant to the chosen value. This is just to show the influence of lubricant type on the S-N curve. You can set the lubricant value from 'Cylindrical Meshes'.")]
        public virtual CALLEMEX.Materials.VDI2736LubricantType Lubricant
        {
            get
            {
                return lubricant;
            }
            set
            {
                // Changing the lubricant alters the contact stress, every generated table and
                // several of the updateStatus messages.
                lubricant = value;
                this.onPropertyChanged();
            }
        }

        [ExpandableProperty("Material")]
        public PlasticMaterialSpecification PlasticGearMaterial
        {
            get
            {
                return plasticSNCurve;
            }
            set
            {
                plasticSNCurve = value;
                this.onPropertyChanged();
            }
        }

        [Description("Stress-Cycles Data for the Bending SN Curve of a Plastic material")]
        [NamedObjectList("Bending Stress-Cycle Data")]
        public IReadOnlyList<PlasticBendingStressCycle> bendingStressCycles
        {
            get
            {
                // With a custom curve this returns the stored damage table itself; otherwise a new
                // 28-point table is generated on every get.
                if (plasticSNCurve.UsingCustomBending)
                {
                    return bendingStressCycleDataToUse;
                }
                else
                {
                    return getStressCycleData<PlasticBendingStressCycle>(FailureModes.Bending);
                }
            }
        }

        [NamedObjectList("Contact Stress-Cycle Data")]
        [Description("Stress-Cycles Data for the Contact SN Curve of a Plastic material")]
        public IReadOnlyList<PlasticContactStressCycle> contactStressCycles
        {
            get
            {
                // Mirrors bendingStressCycles, using the custom contact flag and the contact
                // failure mode.
                if (plasticSNCurve.UsingCustomContact)
                {
                    return contactStressCycleDataToUse;
                }
                else
                {
                    return getStressCycleData<PlasticContactStressCycle>(FailureModes.ContactPitting);
                }
            }
        }

        /// <summary>
        /// Samples the material curve at nine points per decade, at 1..9 times 1e5, 1e6 and 1e7,
        /// giving 27 ascending entries, and then appends 1e8 as a 28th. The first entries have
        /// cycles 1e5, 2e5 and onward up to 9e5, followed by 1e6. Repeated multiplication by 10
        /// from 1e5 stays exact in double, so the loop stops cleanly once life reaches 1e8.
        /// </summary>
        public List<P> getStressCycleData<P>(CALLEMEX.Materials.FailureModes failureMode) where P : PlasticStressCycle, new()
        {
            List<P> tempCopyData = new List<P>();
            // ContactPitting uses the flank temperature, while any other mode uses the root
            // temperature.
            double temperature = (failureMode == FailureModes.ContactPitting) ? FlankTemp : RootTemp;
            for (double life = 1e5; life < 1e8; life *= 10)
            {
                for (double i = 1; i < 10; i++)
                {
                    double cycle = i * life;
                    double stress = plasticSNCurve.getStress(failureMode, temperature, cycle, Lubricant);
                    tempCopyData.Add(new P { Cycle = cycle, StressNumber = stress });
                }
            }
            // The loops stop below 1e8, so the 1e8 end point has to be added here on its own.
            double stressLife = plasticSNCurve.getStress(failureMode, temperature, 1e8, Lubricant);
            tempCopyData.Add(new P { Cycle = 1e8, StressNumber = stressLife });
            return tempCopyData;
        }

        [NamedObjectList("Bending Stress - Cycle Data for Damage Tables")]
        public IReadOnlyList<PlasticBendingStressCycle> bendingStressCycleDataToUse => bendingStressCycleDataInternal;

        /// <summary>
        /// Gives the bending damage table. In custom mode it returns the stored list itself, so
        /// callers that add to the result change the stored data directly. Otherwise it builds a
        /// fresh four-row list.
        /// </summary>
        private List<PlasticBendingStressCycle> bendingStressCycleDataInternal
        {
            get
            {
                if (plasticSNCurve.UsingCustomBending)
                {
                    // Lazy fill: a null or empty stored list is replaced with four decade points.
                    // This keeps the custom table non-empty whenever it is read, which the Last()
                    // calls in NumberOfBendingStressCycles depend on.
                    if (bendingStressCycleDataForDamage == null || bendingStressCycleDataForDamage.Count == 0)
                    {
                        bendingStressCycleDataForDamage = getDamageStressCycleData<PlasticBendingStressCycle>(FailureModes.Bending);
                    }
                    return bendingStressCycleDataForDamage;
                }
                List<PlasticBendingStressCycle> tempList = new List<PlasticBendingStressCycle>();
                // Takes indices 0, 9, 18 and 27 of the 28-point table, which are cycles 1e5, 1e6,
                // 1e7 and 1e8. Each Select/ElementAt call reads bendingStressCycles again, and in
                // this branch that regenerates the whole table each time.
                for (int k = 0; k < 4; k++)
                {
                    tempList.Add(new PlasticBendingStressCycle { Cycle = bendingStressCycles.Select(c => c.Cycle).ElementAt(k * 9), StressNumber = bendingStressCycles.Select(c => c.StressNumber).ElementAt(k * 9) });
                }
                return tempList;
            }
        }

        [NamedObjectList("Contact Stress - Cycle Data for Damage Tables")]
        public IReadOnlyList<PlasticContactStressCycle> contactStressCycleDataToUse => contactStressCycleDataInternal;

        private List<PlasticContactStressCycle> contactStressCycleDataInternal
        {
            get
            {
                // Contact counterpart of bendingStressCycleDataInternal. In custom mode it also
                // returns the stored list itself, and otherwise it picks the same four decade
                // indices from contactStressCycles.
                if (plasticSNCurve.UsingCustomContact)
                {
                    if (contactStressCycleDataForDamage == null || contactStressCycleDataForDamage.Count == 0)
                    {
                        contactStressCycleDataForDamage = getDamageStressCycleData<PlasticContactStressCycle>(FailureModes.ContactPitting);
                    }
                    return contactStressCycleDataForDamage;
                }
                List<PlasticContactStressCycle> tempList = new List<PlasticContactStressCycle>();
                for (int k = 0; k < 4; k++)
                {
                    tempList.Add(new PlasticContactStressCycle { Cycle = contactStressCycles.Select(c => c.Cycle).ElementAt(k * 9), StressNumber = contactStressCycles.Select(c => c.StressNumber).ElementAt(k * 9) });
                }
                return tempList;
            }
        }

        /// <summary>
        /// Produces four points at 1e5, 1e6, 1e7 and 1e8, stopping before 1e9. These match the
        /// decade points the non-custom branch picks from the 28-point table, so a freshly filled
        /// custom table starts out the same as the generated one.
        /// </summary>
        public List<P> getDamageStressCycleData<P>(CALLEMEX.Materials.FailureModes failureMode) where P : PlasticStressCycle, new()
        {
            List<P> tempCopyData = new List<P>();
            double temperature = (failureMode == FailureModes.ContactPitting) ? FlankTemp : RootTemp;
            for (double cycle = 1e5; cycle < 1e9; cycle *= 10)
            {
                tempCopyData.Add(new P { Cycle = cycle, StressNumber = plasticSNCurve.getStress(failureMode, temperature, cycle, Lubricant) });
            }
            return tempCopyData;
        }

        [PropertyDisplayText("Number of Rows in the Bending S-N Table")]
        public int NumberOfBendingStressCycles
        {
            get
            {
                return bendingStressCycleDataToUse.Count;
            }
            set
            {
                // The setter acts only for a custom bending curve and ignores the value otherwise.
                // To grow the table it appends copies of the last row, so going from 4 to 6 rows
                // adds two copies of the 1e8 row. To shrink it, it keeps the first value rows.
                if (plasticSNCurve.UsingCustomBending)
                {
                    while (bendingStressCycleDataInternal.Count < value)
                    {
                        bendingStressCycleDataInternal.Add(new PlasticBendingStressCycle
                        {
                            Cycle = bendingStressCycleDataInternal.Last().Cycle,
                            StressNumber = bendingStressCycleDataInternal.Last().StressNumber
                        });
                    }
                    if (bendingStressCycleDataInternal.Count > value)
                    {
                        // A value of zero or less leaves an empty list, and the next read of
                        // bendingStressCycleDataInternal refills it with four generated points.
                        bendingStressCycleDataForDamage = bendingStressCycleDataInternal.Take(value).ToList();
                    }
                }
            }
        }

        [PropertyDisplayText("Number of Rows in the Contact S-N Table")]
        [Browsable(false)]
        public int NumberOfContactStressCycles
        {
            get
            {
                return contactStressCycleDataToUse.Count;
            }
            set
            {
                if (plasticSNCurve.UsingCustomContact)
                {
                    while (contactStressCycleDataInternal.Count < value)
                    {
                        contactStressCycleDataInternal.Add(new PlasticContactStressCycle
                        {
                            Cycle = contactStressCycleDataInternal.Last().Cycle,
                            StressNumber = contactStressCycleDataInternal.Last().StressNumber
                        });
                    }
                    if (contactStressCycleDataInternal.Count > value)
                    {
                        contactStressCycleDataForDamage = contactStressCycleDataInternal.Take(value).ToList();
                    }
                }
            }
        }

        /// <summary>
        /// Copies the displayed damage table rows into a list of the base type, so both
        /// interpolation methods can share one code path for either mode. A failure mode other than
        /// ContactPitting or Bending gives an empty list.
        /// </summary>
        private List<PlasticStressCycle> assignedStressCycleDataForFormating(FailureModes failureMode)
        {
            List<PlasticStressCycle> plasticCycle = new List<PlasticStressCycle>();
            if (failureMode == FailureModes.ContactPitting)
            {
                for (int i = 0; i < contactStressCycleDataToUse.Count; i++)
                {
                    plasticCycle.Add(new PlasticContactStressCycle { Cycle = contactStressCycleDataToUse[i].Cycle, StressNumber = contactStressCycleDataToUse[i].StressNumber });
                }
            }
            else if (failureMode == FailureModes.Bending)
            {
                for (int k = 0; k < bendingStressCycleDataToUse.Count; k++)
                {
                    plasticCycle.Add(new PlasticBendingStressCycle { Cycle = bendingStressCycleDataToUse[k].Cycle, StressNumber = bendingStressCycleDataToUse[k].StressNumber });
                }
            }
            return plasticCycle;
        }

        /// <summary>
        /// Reads the stress at a cycle count from the damage table, interpolating linearly against
        /// log10 of the cycles. The rows are expected in ascending cycle order. As an illustration,
        /// between rows (1e6, 40) and (1e7, 30), a count near 3.16e6 has a log of 6.5, which lies
        /// halfway and gives 35.
        /// </summary>
        public double logFunction(FailureModes failureMode, double cycle)
        {
            List<PlasticStressCycle> list = assignedStressCycleDataForFormating(failureMode);
            double result = 0.0;
            int num = list.Count - 1;

            // Clamps at both ends: below the first cycle it returns the first stress, and at or
            // beyond the last cycle it returns the last stress, so the interpolation branch always
            // has a row i+1.
            if (cycle < list[0].Cycle)
            {
                result = list[0].StressNumber;
            }
            else if (cycle >= list[num].Cycle)
            {
                result = list[num].StressNumber;
            }
            else
            {
                // The first pair of rows that brackets the cycle is used, and break stops the
                // search once it is found.
                for (int i = 0; i <= num; i++)
                {
                    if (cycle >= list[i].Cycle && cycle < list[i + 1].Cycle)
                    {
                        // Each point is built as (stress, log10 cycle), so LinearIntersection is
                        // queried at log10(cycle) and its X gives the stress.
                        Point2D billinear1 = new Point2D(list[i].StressNumber, Math.Log10(list[i].Cycle));
                        Point2D billinear2 = new Point2D(list[i + 1].StressNumber, Math.Log10(list[i + 1].Cycle));
                        result = billinear1.LinearIntersection(billinear2, Math.Log10(cycle)).X;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// The inverse of logFunction: it finds the cycle count for a given stress, with the rows
        /// expected to have stress falling as cycles rise. Between rows (1e6, 40) and (1e7, 30), a
        /// stress of 35 gives a log of 6.5, or about 3.16e6 cycles.
        /// </summary>
        public double reverseLogFunction(FailureModes failureMode, double stress)
        {
            List<PlasticStressCycle> list = assignedStressCycleDataForFormating(failureMode);
            double result = 0.0;
            int num = list.Count - 1;
            // A stress above the first row's stress maps to zero cycles, and a stress at or below
            // the last row's stress maps to infinite life.
            if (stress > list[0].StressNumber)
            {
                result = 0.0;
            }
            else if (stress <= list[num].StressNumber)
            {
                result = double.PositiveInfinity;
            }
            else
            {
                for (int i = 0; i <= num; i++)
                {
                    if (stress <= list[i].StressNumber && stress > list[i + 1].StressNumber)
                    {
                        // Here the axes are swapped to (log10 cycle, stress), so the line is
                        // queried at the stress value and X is the log of the cycles.
                        Point2D billinear1 = new Point2D(Math.Log10(list[i].Cycle), list[i].StressNumber);
                        Point2D billinear2 = new Point2D(Math.Log10(list[i + 1].Cycle), list[i + 1].StressNumber);
                        // Raising 10 to the interpolated value turns the log back into a cycle
                        // count.
                        result = Math.Pow(10.0, billinear1.LinearIntersection(billinear2, stress).X);
                        break;
                    }
                }
            }
            return result;
        }

        public void ExportPropertiesXml(XmlElement node)
        {

        }

        public void ExportPropertiesXml(XmlElement node, TaskProgress progress, bool forReportBuilder = false)
        {
        }

        /// <summary>
        /// Extends the base list of read-only properties. The damage tables become read-only
        /// whenever their curve is not custom, because in that case they are regenerated from the
        /// material on every read.
        /// </summary>
        protected override IEnumerable<Expression<GXL>> readOnlyProperties
        {
            get
            {
                foreach (Expression<GXL> property in base.readOnlyProperties)
                    yield return property;
                if (!plasticSNCurve.UsingCustomBending)
                    yield return () => bendingStressCycleDataToUse;
                if (!plasticSNCurve.UsingCustomContact)
                    yield return () => contactStressCycleDataToUse;
            }
        }

        /// <summary>
        /// Extends the base list with properties left out of reports. The row counts are excluded
        /// for non-custom curves, and the full generated tables are excluded when the material's
        /// flags or type call for it.
        /// </summary>
        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (Expression<GXL> property in base.invalidReportableProperties)
                    yield return property;
                if (!plasticSNCurve.UsingCustomBending)
                    yield return () => NumberOfBendingStressCycles;
                if (!plasticSNCurve.UsingCustomContact)
                    yield return () => NumberOfContactStressCycles;
                // For POM without a custom contact curve, or whenever the VDI contact data flag is
                // set, the generated contact table is excluded.
                if ((PlasticGearMaterial.PlasticMaterialType == PlasticMaterialClasses.POM && !plasticSNCurve.UsingCustomContact) || plasticSNCurve.isUsingVDIdataContact)
                    yield return () => contactStressCycles;
                if (plasticSNCurve.isUsingVDIdataBending)
                    yield return () => bendingStressCycles;
                // Raises a property change each time this sequence is enumerated through to its
                // end.
                onPropertyChanged();
            }
        }

        public override string Name => "Plastic SN Curve";

        /// <summary>
        /// Links this object's status to the material, so the material is reported as a related
        /// status owner.
        /// </summary>
        public override IEnumerable<HHV> RelatedStatusOwners
        {
            get
            {
                yield return PlasticGearMaterial;
            }
        }

        /// <summary>
        /// Adds an error and a set of informational notes and warnings to the base status, chosen
        /// by material type, lubricant and whether the defaults are in use.
        /// </summary>
        protected override void updateStatus(HAL status)
        {
            base.updateStatus(status);
            PlasticMaterialClasses materialClass = PlasticGearMaterial.PlasticMaterialType;
            // A curve counts as "default" only when it is neither custom nor overridden by a
            // specified stress number; most of the messages below apply only in that case.
            bool usingDefaultBending = !PlasticGearMaterial.UsingCustomBending && !PlasticGearMaterial.IsNominalStressNumberBendingSpecified;
            bool usingDefaultContact = !PlasticGearMaterial.UsingCustomContact && !PlasticGearMaterial.IsAllowableStressNumberContactSpecified;
            string materialName = PlasticGearMaterial.PlasticMaterialType.ToString();

            // Both tables are checked here, the custom or generated versions as currently shown,
            // and failing either one adds the error once.
            if (bendingStressCycles.Count < 2 || contactStressCycles.Count < 2)
            {
                status.AddError(incorrectNumberOfRowsError);
            }
            if (materialClass == PlasticMaterialClasses.PET && usingDefaultBending)
            {
                status.AddInfo(petBendingCurveInfo);
            }
            if (materialClass == PlasticMaterialClasses.PE_HMW1000 && usingDefaultBending)
            {
                status.AddInfo(peHmwBendingCurveInfo);
            }
            if (materialClass == PlasticMaterialClasses.POM && usingDefaultContact)
            {
                status.AddWarning(pomContactWarning);
            }
            // POM is excluded here because the POM-specific contact warning above already covers
            // that material.
            if (Lubricant == VDI2736LubricantType.Dry_Running && usingDefaultContact && materialClass != PlasticMaterialClasses.POM)
            {
                status.AddWarning(dryRunningContactWarning, materialName);
            }
            // Shown for PA66, PA66_GF30 and PBT on a default contact curve, but only when the
            // lubricant is Oil or Grease.
            if (materialClass == PlasticMaterialClasses.PA66 || materialClass == PlasticMaterialClasses.PA66_GF30 || materialClass == PlasticMaterialClasses.PBT)
            {
                if (usingDefaultContact)
                {
                    if (Lubricant == VDI2736LubricantType.Oil || Lubricant == VDI2736LubricantType.Grease)
                    {
                        status.AddInfo(contactCurveLubricantInfo, materialName);
                    }
                }
            }
            if (materialClass == PlasticMaterialClasses.PEEK || materialClass == PlasticMaterialClasses.PEEK_CF30)
            {
                if (usingDefaultBending)
                {
                    status.AddWarning(bendingCurveExternalSourceWarning, materialName);
                }
            }
            // The bending-unavailable note applies to every material type with a default bending
            // curve except the six listed here.
            if (usingDefaultBending && materialClass != PlasticMaterialClasses.PET && materialClass != PlasticMaterialClasses.PE_HMW1000 && materialClass != PlasticMaterialClasses.PA66 && materialClass != PlasticMaterialClasses.POM && materialClass != PlasticMaterialClasses.PEEK && materialClass != PlasticMaterialClasses.PEEK_CF30)
            {
                status.AddInfo(bendingCurveUnavailableInfo, materialName);
            }
            // The contact-unavailable note needs a lubricant other than dry running and a default
            // contact curve, and it skips PA66, PA66_GF30, PBT and POM.
            if (Lubricant != VDI2736LubricantType.Dry_Running && usingDefaultContact && materialClass != PlasticMaterialClasses.PA66 && materialClass != PlasticMaterialClasses.PA66_GF30 && materialClass != PlasticMaterialClasses.PBT && materialClass != PlasticMaterialClasses.POM)
            {
                status.AddInfo(contactCurveUnavailableInfo, materialName);
            }
            // PA46 and POM_C get a warning about their heat conductivity value.
            if (materialClass == PlasticMaterialClasses.PA46 || materialClass == PlasticMaterialClasses.POM_C)
            {
                status.AddWarning(heatConductivityWarning, materialName);
            }
            // PA12 and PA12G both get the glass transition warning. PA12G also gets the separate
            // melting temperature warning that follows.
            if (materialClass == PlasticMaterialClasses.PA12 || materialClass == PlasticMaterialClasses.PA12G)
            {
                status.AddWarning(glassTransitionTemperatureWarning, materialName);
            }
            if (materialClass == PlasticMaterialClasses.PA12G)
            {
                status.AddWarning(pa12GMeltingTemperatureWarning);
            }
            // PAI gets a warning about its melting temperature.
            if (materialClass == PlasticMaterialClasses.PAI)
            {
                status.AddWarning(paiMeltingTemperatureWarning);
            }
        }
    }
}
