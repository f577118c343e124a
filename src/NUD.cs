/*
 * Wraps a gear object and turns its cutter and machine values into display text, then lays several
 * such wrappers side by side in a titled table. The abstract class NUD keeps the gear passed to
 * its constructor and reaches further objects through it. It leaves the numeric settings and the
 * two source objects, GT and DT, to derived types. Default string getters either format DT values
 * through the SCV formatters or return "-" as a placeholder. The static XG builds one label column
 * plus one column per wrapper, adding rows in a fixed order and filling each row once per wrapper,
 * so every row ends with the same number of cells.
 */
using System;
using CALLEMEX.Gears.GearDesigns.Conical;
using CALLEMEX.Gears.Manufacturing.Bevel;

namespace CALLEMEX
{
    /// <summary>
    /// Derived types must supply GT, DT, MT, UT and the nine numeric getters; every other member
    /// either reads those or falls back to a default.
    /// </summary>
    public abstract class NUD
    {
        /// <summary>
        /// Set only in the constructor and never replaced, so EG, JG and QG always start from the
        /// same gear for the life of the object.
        /// </summary>
        private readonly OUD gear;

        /// <summary>
        /// P is stored as given, with no check; a null P only shows up when a getter that
        /// dereferences the gear runs.
        /// </summary>
        protected NUD(OUD P)
        {
            this.gear = P;
        }

        public OUD EG
        { get { return gear; } }
        /// <summary>
        /// QG goes through JG, and neither caches anything, so both read the gear's current objects
        /// on every call.
        /// </summary>
        public RNU JG
        { get { return gear.MFW; } }
        public LNU QG
        { get { return JG.QTGT; } }








        public abstract DDD GT { get; }
        public abstract HNU DT { get; }

        /// <summary>
        /// ET, JT, QT and RT format DT values through SCV.SD, while KT, CT, DG and UG use SCV.TT;
        /// the matching labels in XG take their unit symbol from the same formatter.
        /// </summary>
        public virtual string ET
        {
            get
            {
                return SCV.SD.CXY(this.DT.EKL);
            }
        }
        public virtual string JT
        {
            get
            {

                return SCV.SD.CXY(this.DT.JKL);
            }
        }
        public virtual string QT
        {
            get
            {
                return SCV.SD.CXY(this.DT.KMCT);
            }
        }
        public virtual string RT
        {
            get
            {
                return SCV.SD.CXY(this.DT.CMCT);
            }
        }
        public virtual string KT
        {
            get
            {
                return SCV.TT.CXY(this.DT.XMCT);
            }
        }
        public virtual string CT
        {
            get
            {
                return SCV.TT.CXY(this.DT.AMCT);
            }
        }
        /// <summary>
        /// The "-" defaults here and below are what XG shows for wrappers that have no value for
        /// that row; a derived type overrides the getter to show one.
        /// </summary>
        public virtual string FT
        {
            get
            {
                return "-";
            }
        }

        /// <summary>
        /// Returns "-" for NaN; otherwise the sign picks the prefix and the magnitude is formatted.
        /// PT = 2.5 gives "MD + " then 2.5 formatted, and PT = -2.5 gives "MD - " then 2.5
        /// formatted. Zero is not greater than zero, so it takes the minus branch and reads "MD - "
        /// followed by 0. PT is read up to three times, so its getter should return the same value
        /// on each call.
        /// </summary>
        public string RG
        {
            get
            {
                if (Double.IsNaN(this.PT))
                {
                    return "-";
                }
                else
                {

                    if (PT > 0d)
                    {
                        return "MD + " + SCV.SD.CXY(Math.Abs(this.PT));
                    }
                    else
                    {
                        return "MD - " + SCV.SD.CXY(Math.Abs(this.PT));
                    }

                }
            }

        }
        public double KG
        {
            get
            {
                return this.GT.IPMT;
            }
        }
        /// <summary>
        /// Uses sin(x)/(1 - cos(x)) = cot(x/2) with x = OT, divides by cos of GT.PPMT, then takes
        /// the arctangent, so the result lies between -π/2 and π/2. With OT = π/2 and PPMT = 0 the
        /// ratio is 1/(1·1) = 1, giving π/4. OT = 0 yields 0/0, which is NaN in double arithmetic,
        /// so the result is NaN.
        /// </summary>
        public double FG
        {
            get
            {
                double num = Math.Sin(this.OT) / (Math.Cos(this.GT.PPMT) * (1.0 - Math.Cos(OT)));
                return Math.Atan(num);
            }
        }

        /// <summary>
        /// When false, XG fills all nine machine rows of that column with "N/A" and reads none of
        /// the numeric getters.
        /// </summary>
        public abstract bool MT { get; }



        public virtual string YT
        {
            get
            {
                return "-";
            }
        }
        public virtual string BT
        {
            get
            {
                return "-";
            }
        }
        public virtual string ZT
        {
            get
            {
                return "-";
            }
        }
        public virtual string ST
        {
            get
            {
                return "-";
            }
        }
        public virtual string HG
        {
            get
            {
                return "-";
            }
        }
        /// <summary>
        /// XG maps these to rows as follows: XT to machine root angle, AT to sliding base, IT to
        /// blank offset, NT to eccentric angle, LT to cradle angle, VT to swivel angle, OT to
        /// spindle rotation angle and WT to decimal ratio. PT reaches the center-to-back row only
        /// through RG.
        /// </summary>
        public abstract double XT { get; }
        public abstract double AT { get; }
        public abstract double IT { get; }
        public abstract double PT { get; }
        public abstract double NT { get; }
        public abstract double OT { get; }
        public abstract double VT { get; }
        public abstract double LT { get; }
        public abstract double WT { get; }

        /// <summary>
        /// Unlike the string getters, this stays a double; XG formats it itself with SCV.SD for the
        /// cutter radius row.
        /// </summary>
        public virtual double TG
        {
            get
            {
                return this.DT.OXV;
            }
        }
        /// <summary>
        /// Text for the header cell of this wrapper's column in XG.
        /// </summary>
        public abstract string UT { get; }
        public virtual string DG
        {
            get
            {
                return SCV.TT.CXY(this.DT.GMCT);
            }
        }
        public virtual string UG
        {
            get
            {
                return SCV.TT.CXY(this.DT.TMCT);
            }
        }


        /// <summary>
        /// Puts the single wrapper in a one-element array, so the result is the same table with one
        /// data column.
        /// </summary>
        public static LRE XG(NUD P)
        {
            return (LRE)NUD.XG(new NUD[1] { P });
        }

        /// <summary>
        /// A null array throws at the first use of P.Length. An empty array gives a one-column
        /// table holding only the labels, with the A to E rows left out. No element is checked for
        /// null before use.
        /// </summary>
        public static LRE XG(NUD[] P)
        {

            PRE table = new PRE();
            BRE headerRow = new BRE();
            BRE cutterRadiusRow = new BRE();
            BRE outerBladeAngleRow = new BRE();
            BRE innerBladeAngleRow = new BRE();
            BRE pointWidthRow = new BRE();
            BRE edgeRadiusConcaveRow = new BRE();
            BRE edgeRadiusConvexRow = new BRE();
            BRE topremLengthConcaveRow = new BRE();
            BRE topremLengthConvexRow = new BRE();
            BRE topremAngleConcaveRow = new BRE();
            BRE topremAngleConvexRow = new BRE();
            BRE handOfCutterRow = new BRE();
            BRE typeOfCutterRow = new BRE();
            BRE bladeSpacingRow = new BRE();
            BRE gaugingPositionRow = new BRE();
            BRE machineSettingsRow = new BRE();
            BRE settingARow = new BRE();
            BRE settingBRow = new BRE();
            BRE settingCRow = new BRE();
            BRE settingDRow = new BRE();
            BRE settingERow = new BRE();
            BRE machineRootAngleRow = new BRE();
            BRE machineCenterToBackRow = new BRE();
            BRE slidingBaseRow = new BRE();
            BRE blankOffsetRow = new BRE();
            BRE eccentricAngleRow = new BRE();
            BRE cradleAngleRow = new BRE();
            BRE swivelAngleRow = new BRE();
            BRE spindleRotationAngleRow = new BRE();
            BRE decimalRatioRow = new BRE();
            
            // Passes the title and P.Length + 1, which matches the cells each row receives: one
            // label, then one per wrapper in array order.
            table.AXPT("Cradle Style Machine Settings", P.Length + 1);
            // Every row object is attached here while still empty and is filled afterwards through
            // the same references.
            table.ONB(headerRow);
            table.ONB(cutterRadiusRow);
            table.ONB(outerBladeAngleRow);
            table.ONB(innerBladeAngleRow);
            table.ONB(pointWidthRow);
            table.ONB(edgeRadiusConcaveRow);
            table.ONB(edgeRadiusConvexRow);
            table.ONB(topremLengthConcaveRow);
            table.ONB(topremLengthConvexRow);
            table.ONB(topremAngleConcaveRow);
            table.ONB(topremAngleConvexRow);
            table.ONB(handOfCutterRow);
            table.ONB(typeOfCutterRow);
            table.ONB(bladeSpacingRow);
            table.ONB(gaugingPositionRow);
            table.ONB(machineSettingsRow);
            // The A to E rows are added for every gear or for none. If any one gear uses a known
            // format machine type with a formate (modified roll or tilt) or Helixform method, every column
            // gets these rows. Gears that do not apply fill them with the "-" defaults.
            bool showFormatMachineRows = false;
            // Scans every wrapper without stopping early; one match sets the flag, and later
            // wrappers never clear it.
            for (int n0 = 0; n0 < P.Length; n0++)
            {
                if (P[n0].EG.QTGT.BKDT == ConicalManufactureMethods.FormateModifiedRoll || 
                    P[n0].EG.QTGT.BKDT == ConicalManufactureMethods.FormateTilt || 
                    P[n0].EG.QTGT.BKDT == ConicalManufactureMethods.Helixform)
                {
                    if(P[n0].GT.CPMT != WheelFormatMachineTypes.Unknown)
                    {
                        showFormatMachineRows = true;
                    }
                }                
            }
            // The same flag guards adding, labelling and filling A to E, so these rows either get
            // a cell for every column or are absent.
            if (showFormatMachineRows)
            {
                table.ONB(settingARow);
                table.ONB(settingBRow);
                table.ONB(settingCRow);
                table.ONB(settingDRow);
                table.ONB(settingERow);
            }
            table.ONB(machineRootAngleRow);
            table.ONB(machineCenterToBackRow);
            table.ONB(slidingBaseRow);
            table.ONB(blankOffsetRow);
            table.ONB(eccentricAngleRow);
            table.ONB(cradleAngleRow);
            table.ONB(swivelAngleRow);
            table.ONB(spindleRotationAngleRow);
            table.ONB(decimalRatioRow);


           
            
            // The empty first cell leaves the label column without a header.
            headerRow.FAPT((object)"");
            cutterRadiusRow.FAPT((object)("Cutter Radius " + SCV.SD.QMQG.HTMLSymbolWithBrackets));
            outerBladeAngleRow.FAPT((object)("Outer Blade Angle" + SCV.TT.QMQG.HTMLSymbolWithBrackets));
            innerBladeAngleRow.FAPT((object)("Inner Blade Angle" + SCV.TT.QMQG.HTMLSymbolWithBrackets));
            pointWidthRow.FAPT((object)("Point Width " + SCV.SD.QMQG.HTMLSymbolWithBrackets));
            edgeRadiusConcaveRow.FAPT((object)("Blade Edge Radius Concave " + SCV.SD.QMQG.HTMLSymbolWithBrackets));
            edgeRadiusConvexRow.FAPT((object)("Blade Edge Radius Convex " + SCV.SD.QMQG.HTMLSymbolWithBrackets));
            topremLengthConcaveRow.FAPT((object)("Toprem Length Concave " + SCV.SD.QMQG.HTMLSymbolWithBrackets));
            topremLengthConvexRow.FAPT((object)("Toprem Length Convex " + SCV.SD.QMQG.HTMLSymbolWithBrackets));
            topremAngleConcaveRow.FAPT((object)("Toprem Angle Concave " + SCV.TT.QMQG.HTMLSymbolWithBrackets));
            topremAngleConvexRow.FAPT((object)("Toprem Angle Convex " + SCV.TT.QMQG.HTMLSymbolWithBrackets));
            handOfCutterRow.FAPT((object)"Hand Of Cutter");
            typeOfCutterRow.FAPT((object)"Type Of Cutter");
            bladeSpacingRow.FAPT((object)"Cutter Blade Spacing");
            gaugingPositionRow.FAPT((object)"Cutter Gauging Position");
            machineSettingsRow.FAPT((object)"Machine Settings");
            if (showFormatMachineRows)
            {
                settingARow.FAPT((object)("A " + SCV.SD.QMQG.HTMLSymbolWithBrackets));
                settingBRow.FAPT((object)("B " + SCV.SD.QMQG.HTMLSymbolWithBrackets));
                settingCRow.FAPT((object)("C " + SCV.SD.QMQG.HTMLSymbolWithBrackets));
                settingDRow.FAPT((object)("D " + SCV.SD.QMQG.HTMLSymbolWithBrackets));
                settingERow.FAPT((object)("E " + SCV.SD.QMQG.HTMLSymbolWithBrackets));
            }
            machineRootAngleRow.FAPT((object)("Machine Root Angle " + SCV.TT.QMQG.HTMLSymbolWithBrackets));
            machineCenterToBackRow.FAPT((object)("Machine Center To Back " + SCV.SD.QMQG.HTMLSymbolWithBrackets));
            slidingBaseRow.FAPT((object)("Sliding Base " + SCV.SD.QMQG.HTMLSymbolWithBrackets));
            blankOffsetRow.FAPT((object)("Blank Offset " + SCV.SD.QMQG.HTMLSymbolWithBrackets));
            eccentricAngleRow.FAPT((object)("Eccentric Angle " + SCV.TT.QMQG.HTMLSymbolWithBrackets));
            cradleAngleRow.FAPT((object)("Cradle Angle " + SCV.TT.QMQG.HTMLSymbolWithBrackets));
            swivelAngleRow.FAPT((object)("Swivel Angle " + SCV.TT.QMQG.HTMLSymbolWithBrackets));
            spindleRotationAngleRow.FAPT((object)("Cutter Spindle Rotation Angle " + SCV.TT.QMQG.HTMLSymbolWithBrackets));
            decimalRatioRow.FAPT((object)("Decimal Ratio " + SCV.VU.QMQG.HTMLSymbolWithBrackets));
            // Each pass appends one cell to every row in the table, keeping all rows the same
            // length; for that reason each branch below writes all nine machine rows.
            for (int index = 0; index < P.Length; ++index)
            {
                headerRow.FAPT((object)P[index].UT);
                cutterRadiusRow.FAPT((object)SCV.SD.CXY(P[index].TG));
                outerBladeAngleRow.FAPT((object)P[index].DG);
                innerBladeAngleRow.FAPT((object)P[index].UG);
                pointWidthRow.FAPT((object)P[index].FT);
                edgeRadiusConcaveRow.FAPT((object)P[index].ET);
                edgeRadiusConvexRow.FAPT((object)P[index].JT);
                topremLengthConcaveRow.FAPT((object)P[index].QT);
                topremLengthConvexRow.FAPT((object)P[index].RT);
                topremAngleConcaveRow.FAPT((object)P[index].KT);
                topremAngleConvexRow.FAPT((object)P[index].CT);
                // These three rows get an empty cell, and the gauging row gets a fixed "0", for
                // every wrapper whatever its values.
                handOfCutterRow.FAPT((object)"");
                typeOfCutterRow.FAPT((object)"");
                bladeSpacingRow.FAPT((object)"");
                gaugingPositionRow.FAPT((object)"0");
                // GT.Name is read for every wrapper, whatever MT returns.
                machineSettingsRow.FAPT((object)P[index].GT.Name);
                if (showFormatMachineRows)
                {
                    settingARow.FAPT((object)P[index].YT);
                    settingBRow.FAPT((object)P[index].BT);
                    settingCRow.FAPT((object)P[index].ZT);
                    settingDRow.FAPT((object)P[index].ST);
                    settingERow.FAPT((object)P[index].HG);
                }
                if (P[index].MT)
                {
                    // For UED gears made by either formate method, a known format machine
                    // type suppresses the cradle values, since A to E carry those settings
                    // instead. With an unknown type the cradle values are shown, but the decimal
                    // ratio is not. Helixform is not in this check, so it falls through to the
                    // full set below, ratio included. That differs from the wider check used for
                    // showFormatMachineRows.
                    if (P[index] is UED)
                    {
                        if (P[index].EG.QTGT.BKDT == ConicalManufactureMethods.FormateModifiedRoll || 
                            P[index].EG.QTGT.BKDT == ConicalManufactureMethods.FormateTilt )
                        {
                            if (P[index].GT.CPMT == WheelFormatMachineTypes.Unknown)
                            {
                                machineRootAngleRow.FAPT((object)SCV.TT.CXY(P[index].XT));
                                machineCenterToBackRow.FAPT((object)P[index].RG);
                                slidingBaseRow.FAPT((object)SCV.SD.CXY(P[index].AT));
                                blankOffsetRow.FAPT((object)SCV.SD.CXY(P[index].IT));
                                eccentricAngleRow.FAPT((object)SCV.TT.CXY(P[index].NT));
                                cradleAngleRow.FAPT((object)SCV.TT.CXY(P[index].LT));
                                swivelAngleRow.FAPT((object)SCV.TT.CXY(P[index].VT));
                                spindleRotationAngleRow.FAPT((object)SCV.TT.CXY(P[index].OT));
                                decimalRatioRow.FAPT((object)"-");
                            }
                            else
                            {
                                machineRootAngleRow.FAPT((object)"-");
                                machineCenterToBackRow.FAPT((object)"-");
                                slidingBaseRow.FAPT((object)"-");
                                blankOffsetRow.FAPT((object)"-");
                                eccentricAngleRow.FAPT((object)"-");
                                cradleAngleRow.FAPT((object)"-");
                                swivelAngleRow.FAPT((object)"-");
                                spindleRotationAngleRow.FAPT((object)"-");
                                decimalRatioRow.FAPT((object)"-");
                            }
                        }
                        else
                        {
                            machineRootAngleRow.FAPT((object)SCV.TT.CXY(P[index].XT));
                            machineCenterToBackRow.FAPT((object)P[index].RG);
                            slidingBaseRow.FAPT((object)SCV.SD.CXY(P[index].AT));
                            blankOffsetRow.FAPT((object)SCV.SD.CXY(P[index].IT));
                            eccentricAngleRow.FAPT((object)SCV.TT.CXY(P[index].NT));
                            cradleAngleRow.FAPT((object)SCV.TT.CXY(P[index].LT));
                            swivelAngleRow.FAPT((object)SCV.TT.CXY(P[index].VT));
                            spindleRotationAngleRow.FAPT((object)SCV.TT.CXY(P[index].OT));
                            decimalRatioRow.FAPT((object)SCV.VU.CXY(P[index].WT));
                        }
                    }
                    else
                    {
                        // Wrappers that are not UED always get the full set, ratio included, even
                        // when made by a formate method with a known format machine type, so such
                        // a column can show both A to E and cradle values.
                        machineRootAngleRow.FAPT((object)SCV.TT.CXY(P[index].XT));
                        machineCenterToBackRow.FAPT((object)P[index].RG);
                        slidingBaseRow.FAPT((object)SCV.SD.CXY(P[index].AT));
                        blankOffsetRow.FAPT((object)SCV.SD.CXY(P[index].IT));
                        eccentricAngleRow.FAPT((object)SCV.TT.CXY(P[index].NT));
                        cradleAngleRow.FAPT((object)SCV.TT.CXY(P[index].LT));
                        swivelAngleRow.FAPT((object)SCV.TT.CXY(P[index].VT));
                        spindleRotationAngleRow.FAPT((object)SCV.TT.CXY(P[index].OT));
                        decimalRatioRow.FAPT((object)SCV.VU.CXY(P[index].WT));
                    }
                }
                else
                {
                    machineRootAngleRow.FAPT((object)"N/A");
                    machineCenterToBackRow.FAPT((object)"N/A");
                    slidingBaseRow.FAPT((object)"N/A");
                    blankOffsetRow.FAPT((object)"N/A");
                    eccentricAngleRow.FAPT((object)"N/A");
                    cradleAngleRow.FAPT((object)"N/A");
                    swivelAngleRow.FAPT((object)"N/A");
                    spindleRotationAngleRow.FAPT((object)"N/A");
                    decimalRatioRow.FAPT((object)"N/A");
                }
            }
            return table;
        }

        /// <summary>
        /// Uses the gear's FullName, so two wrappers around the same gear print the same text.
        /// </summary>
        public override string ToString()
        {
            return this.EG.FullName;
        }
    }
}
