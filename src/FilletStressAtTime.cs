namespace CALLEMEX
{
    using Gears.LTCA;
    using NodalAnalysis;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Output from fillet stress is provided for every contact point, but using the information in each
    /// contact point, one can calculate the whole fillet stress for the most effecient time step.
    /// </summary>
    public sealed class FilletStressAtTime
    {
        /// <summary>
        /// Point in time which fillet stresses modal this calulator will be calculated for / to.
        /// </summary>
        private int time;
        /// <summary>
        /// All the contact points from the LTCA.
        /// </summary>
        private readonly List<RTU> contactPoints;
        /// <summary>
        /// Contact point in time which fillet stress modal this calculator will be calculated for / to.
        /// </summary>
        private readonly int contactPointIndex;

        /// <summary>
        /// Default constructor for the modal.
        /// </summary>
        /// <param name="time"> Time index to be considered</param>
        /// <param name="contactPointIndex">Current contact point, last contact point to pass the gear pair</param>
        /// <param name="contactPoints"> All contact points.</param>
        public FilletStressAtTime(int time, List<RTU> contactPoints, int contactPointIndex)
        {
            this.time = time;
            this.contactPoints = contactPoints;
            this.contactPointIndex = contactPointIndex;
        }

        #region Properties

        /// <summary>
        /// Index of time step within the load cycle of which this fillet stress modal will be calculated / to.
        /// </summary>
        /// <value>
        /// The time index.
        /// </value>
        public int TimeIndex
        {
            get { return this.time; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is tip flank stress calc.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is tip flank stress calc; otherwise, <c>false</c>.
        /// </value>
        private bool TipFlankStressCalc
        {
            get { return this.CP is RGU; }
        }

        /// <summary>
        /// Current Fillet stress Index.
        /// </summary>
        /// <value>
        /// The index of the current.
        /// </value>
        public int CurrentIndex
        {
            // Integer division, so this is the number of whole passes through the contact point
            // list, not a position within it. For example, time 7 with 3 contact points gives 2.
            // It throws DivideByZeroException if the list is empty.
            get { return this.TimeIndex / this.contactPoints.Count; }
        }

        /// <summary>
        /// Contact point in time step which fillet stress modal will be calculated / to.
        /// </summary>
        /// <value>
        /// The index of the contact point.
        /// </value>
        public int ContactPointIndex
        {
            get 
            { 
                int contactPoint = this.contactPointIndex;
                // The stored index is an offset that is shifted by the time step and wrapped
                // around the list. For example, offset 2 at time 7 with 3 points gives (7 + 2) % 3
                // = 0. A negative time or offset can make the result negative, and then the
                // indexer in CP throws.
                contactPoint = (this.TimeIndex + contactPoint) % contactPoints.Count;
                return contactPoint;
            }
        }

        /// <summary>
        /// Pinion or wheel depending if it is fillet or tip stress.
        /// </summary>
        /// <value>
        /// Pinion or wheel.
        /// </value>
        public CCU Gear
        {
            get { return this.CP.EUGT.MFW; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is pinion drive.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is pinion drive; otherwise, <c>false</c>.
        /// </value>
        private bool IsPinionDrive
        {
            get 
            {
                // Drive direction is decided by the sign of the product of the two values. If
                // either one is zero, the product is 0 and the result is false, so that case is
                // handled as wheel drive.
                bool isPinionDrive = Gear.ITGT.ZBV * this.CP.EUGT.DDGT.UGRT > 0;
                return isPinionDrive; 
            }
        }

        /// <summary>
        /// The contact point this fillet stress modal will be calculated / to.
        /// </summary>
        /// <param name="gear">The gear.</param>
        /// <param name="gearFlanks">The gear flanks.</param>
        /// <returns></returns>
        public int GetContactPointIndex(JCU gear, CALLEMEX.Gears.GearFlanks gearFlanks)
        {
            int cpIndex;
            bool isPinionDrive = this.IsPinionDrive;
            // The driving side counts forward from CurrentIndex, and the other side counts
            // backward from SFQT. The right flank is one step further along than the left in both
            // cases.
            if ((isPinionDrive && gear == Gear.ITGT) ||
                (!isPinionDrive && gear == Gear.PTGT))
            {
                if (gearFlanks == CALLEMEX.Gears.GearFlanks.Left)
                {
                    cpIndex = CurrentIndex;
                }
                else
                {
                    // At the last pass this can be one past the end of the results array that
                    // GetResults indexes.
                    cpIndex = CurrentIndex + 1;
                }
            }
            else
            {
                if (gearFlanks == CALLEMEX.Gears.GearFlanks.Left)
                {
                    // This mirrors CurrentIndex across SFQT, so both gears refer to the same
                    // physical contact line from opposite ends.
                    cpIndex = this.CP.SFQT - CurrentIndex - 1;
                }
                else
                {
                    cpIndex = this.CP.SFQT - CurrentIndex;
                }
            }
            return cpIndex;
        }

        /// <summary>
        /// Gets the contact point this fillet stress modal will be calculated / to.
        /// </summary>
        /// <value>
        /// The CP.
        /// </value>
        public RTU CP
        {
            get { return this.contactPoints[this.ContactPointIndex]; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is tip contact.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is tip contact; otherwise, <c>false</c>.
        /// </value>
        public bool IsTipContact
        {
            get { return this.ContactLine.HWV; }
        }

        /// <summary>
        /// Gets the gear fillet contact index.
        /// </summary>
        /// <value>
        /// The index of the gear fillet contact.
        /// </value>
        public int GearFilletContactIndex
        {
            get
            {
                int index;
                if (IsPinionDrive)
                {
                    // The meaning of XVV == 0 is reversed between pinion drive and wheel drive, so
                    // the mirrored index is taken on opposite branches.
                    index = (int)CP.EUGT.XVV == 0 ? CP.SFQT - CurrentIndex - 1 : CurrentIndex;
                }
                else
                {
                    index = (int)CP.EUGT.XVV == 0 ? CurrentIndex : CP.SFQT - CurrentIndex - 1;
                }
                return index;
            }
        }

        /// <summary>
        /// The contact line.
        /// </summary>
        /// <value>
        /// The contact line.
        /// </value>
        public ATU ContactLine
        {
            // Every property that uses ContactLine gets it through CP, so it follows the current
            // time step rather than a value cached at construction.
            get { return CP.SPQT[GearFilletContactIndex]; }
        }

        #endregion Properties

        /// <summary>
        /// Name  for this contact time.
        /// </summary>
        /// <returns>Name</returns>
        public override string ToString()
        {
            return "FilletStresses at a Time " + this.time;
        }

        /// <summary>
        /// Get the hertzian width out of the contact point.
        /// </summary>
        /// <param name="gear">Gear which the hertzian width will be calculated.</param>
        /// <returns>Hertzian Width</returns>
        public double HertzianWidth(JCU gear)
        {
            if (this.IsTipContact) 
            {
                throw new InvalidOperationException("Should not ask for tip contact points");
            }

            // Only PDU contact lines carry the face width data needed here. Other line types are
            // rejected instead of returning a meaningless width.
            PDU cp = this.ContactLine as PDU;
            if (cp == null)
            {
                throw new InvalidOperationException("Should not ask for this for these gears");
            }
            double facewidth = cp.HHRT.ROA;

            // The comparison is by reference. Only the gear found through cp.EUGT.PTGT.MFW has its
            // face width converted. Any other gear uses the line's own width unchanged.
            if ((object)gear == (object)cp.EUGT.PTGT.MFW)
            {
                facewidth = ((DZU)gear).XZFT(facewidth, cp.EUGT.MFW);
            }

            double hertzianWidth = CGM.PD((DZU)gear, facewidth);
            return hertzianWidth;
        }

        /// <summary>
        /// Gets the stress results for the entire root fillet radius.
        /// </summary>
        /// <param name="gear">The gear.</param>
        /// <param name="gearFlanks">The flank.</param>
        /// <param name="stressType">Type of the stress.</param>
        /// <returns></returns>
        public double GetStress(JCU gear, CALLEMEX.Gears.GearFlanks gearFlanks, CALLEMEX.NodalAnalysis.StressResultsType stressType)
        {
            // The starting values are infinities, so that if RART is zero the Abs test below
            // returns +infinity.
            double stress = Double.NegativeInfinity;
            double stress2 = Double.PositiveInfinity;
            PQU bi = gear.UUGT;
            for (int i = 0; i != bi.RART; i++)
            {
                // Each row is evaluated twice, once for the maximum and once for the minimum, and
                // each evaluation calls GetResults again.
                stress = Math.Max(stress, GetStress(gear, gearFlanks, i, stressType));
                stress2 = Math.Min(stress2, GetStress(gear, gearFlanks, i, stressType));
            }
            // The value with the largest magnitude wins and keeps its sign, so a compressive peak
            // of -300 beats a tensile peak of 200. If the magnitudes are equal, the minimum is
            // returned.
            if (Math.Abs(stress) > Math.Abs(stress2))
            {
                return stress;
            }
            return stress2;
        }

        /// <summary>
        /// Get the fillet stress based on the row of results,  Gear, gear Flank , Radial Width Index and Stress Type.
        /// </summary>
        /// <param name="gear">Gear of Calculation</param>
        /// <param name="gearFlanks">Gear Flank</param>
        /// <param name="filletContactStrip">Distance along the face width which will be searched</param>
        /// <param name="stressType">Stress Type desired.</param>
        /// <returns>Worst Case Stress for all input.</returns>
        public double GetStress(JCU gear, CALLEMEX.Gears.GearFlanks gearFlanks, int filletContactStrip, CALLEMEX.NodalAnalysis.StressResultsType stressType)
        {
            // Only the first half of the columns is searched, rounded up. For example, 5 columns
            // gives 3 (indices 0 to 2), and 4 columns gives 2.
            int middle = (gear.UUGT.WXRT + 1) / 2;
            double stress = Double.NegativeInfinity;
            double stress2 = Double.PositiveInfinity;
            double[,] results = GetResults(gear, gearFlanks, stressType);
            for (int i = 0; i != middle; i++)
            {
                double stressI = results[filletContactStrip, i];
                stress = Math.Max(stress, stressI);
                stress2 = Math.Min(stress2, stressI);
            }
            // The same signed largest-magnitude rule as the overload above applies here.
            if (Math.Abs(stress) > Math.Abs(stress2))
            {
                return stress;
            }
            return stress2;
        }

        /// <summary>
        /// Gets all the results.
        /// </summary>
        /// <param name="gear">The gear.</param>
        /// <param name="gearFlanks">The flank.</param>
        /// <param name="stressType">Type of the stress.</param>
        /// <returns></returns>
        public double[,] GetResults(JCU gear, CALLEMEX.Gears.GearFlanks gearFlanks, CALLEMEX.NodalAnalysis.StressResultsType stressType)
        {
            LGU[] results = this.CP.PPQT(gear);
            // The entry is picked by flank and drive side through GetContactPointIndex, not by
            // ContactPointIndex.
            LGU result = results[GetContactPointIndex(gear, gearFlanks)];
            double[,] stress = result.VT(gearFlanks, stressType, true);
            return stress;
        }

        /// <summary>
        /// Gets the Maximum stress per row from the results for plotting.
        /// </summary>
        /// <param name="gear">The gear.</param>
        /// <param name="gearFlanks">The flank.</param>
        /// <param name="stressType">Type of the stress.</param>
        /// <returns></returns>
        public double[] GetStressPerRow(JCU gear, CALLEMEX.Gears.GearFlanks gearFlanks, CALLEMEX.NodalAnalysis.StressResultsType stressType)
        {
            double[] stress = new double[gear.UUGT.RART];
            for (int i = 0; i != gear.UUGT.RART; i++)
            {
                stress[i] = GetStress(gear, gearFlanks, i, stressType);
            }
            return stress;
        }

        /// <summary>
        /// Gets the chart.
        /// </summary>
        /// <param name="gear">The gear.</param>
        /// <param name="gearFlanks">The flank.</param>
        /// <param name="stressType">Type of the stress.</param>
        /// <returns></returns>
        public CEN GetChart(JCU gear, CALLEMEX.Gears.GearFlanks gearFlanks, CALLEMEX.NodalAnalysis.StressResultsType stressType)
        {
            double[] stress = GetStressPerRow(gear, gearFlanks, stressType);
            List<UZP> points = new List<UZP>();
            for (int i = 0; i != gear.UUGT.RART; i++)
            {
                // For tip flank contact, the x axis is the plain column index. Otherwise it is the
                // QART position for that row, so QART needs at least RART entries.
                double xValue = this.TipFlankStressCalc ? i : gear.UUGT.QART[i];

                UZP point = new UZP(xValue, stress[i]);
                points.Add(point);
            }

            // The axis type must match the choice of x values above, or the units on the chart
            // will be wrong.
            GFV xAxisType = this.TipFlankStressCalc ? SCV.VU : SCV.SD;

            CEN chart = new CEN(points, this.TipFlankStressCalc ? "Fillet Column Index" : "Face Width", JMV.ZT(stressType), xAxisType, (GFV)SCV.MU)
            {
                Name = JMV.ZT(stressType)
            };
            return chart;
        }
    }
}
