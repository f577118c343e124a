using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using CALLEMEX.Gears;
using CALLEMEX.MastaAPI.GearAnalyses;

namespace CALLEMEX
{
    /// <summary>
    /// Load Distribution Output for a specific Pair.
    /// </summary>
    public sealed class YTU : System.IDisposable
    {
        private readonly RQU loadDistribution;
        private XHU[] pinionFlankAData;
        private XHU[] pinionFlankBData;
        private XHU[] wheelFlankAData;
        private XHU[] wheelFlankBData;

        /// <summary>
        /// Sets the parent load distribution.
        /// </summary>
        /// <param name="loadDistribution">Parent load distribution.</param>
        public YTU(RQU loadDistribution)
        {
            this.loadDistribution = loadDistribution;
        }

        /// <summary>
        /// Sets the parent load distribution, loads data from XML element.
        /// </summary>
        /// <param name="loadDistribution">Parent load distribution.</param>
        /// <param name="element">Data location.</param>
        public YTU(RQU loadDistribution, System.Xml.XmlElement element)
        {
            this.loadDistribution = loadDistribution;
            GearFlanks[] flanks = new GearFlanks[]{GearFlanks.FlankA,
            GearFlanks.FlankB};
            // Index 0 is treated as the pinion: KT compares the pair with ITGT, while JT and RT
            // compare the gear with GearSet.ITGT.
            PQU[] pairs = new PQU[]{loadDistribution.ITGT,
            loadDistribution.PTGT};

            foreach (GearFlanks flank in flanks) {
                foreach (PQU pair in pairs) {
                    System.String name = JT(pair.MFW, flank);
                    System.Xml.XmlElement dataElement = element[name];
                    // A missing element leaves that gear and flank data null, so CT then reports
                    // it as unavailable.
                    if (dataElement != null) {
                        XHU[] data;
                        XHU[] loaded = MT(pair, dataElement);
                        data = loaded;
                        // The CylindricalGearAnalysisContactResults array read by MT is stored through KT as XHU data.
                        KT(data, pair, flank);
                    }
                }
            }
        }

        /// <summary>
        /// Reads data from XML.
        /// </summary>
        public CylindricalGearAnalysisContactResults[] MT(PQU pair, System.Xml.XmlElement element)
        {
            // Only cylindrical pairs can be read; a conical pair throws.
            if (pair is SQU) {
                throw new System.InvalidOperationException("Not Implemented for Conical Gears");
            }
            WRU cylindricalPair = (WRU)pair;

            System.Collections.Generic.List<CylindricalGearAnalysisContactResults> items = new System.Collections.Generic.List<CylindricalGearAnalysisContactResults>();

            // The cast throws if the element holds any non-element child nodes such as comments.
            foreach (System.Xml.XmlElement child in element.ChildNodes.Cast<System.Xml.XmlElement>()) {
                items.Add(new CylindricalGearAnalysisContactResults(cylindricalPair, child));
            }
            return items.ToArray();
        }

        /// <summary>
        /// Writes data to XML, includes <see cref="XHU"/> objects as binary.
        /// </summary>
        public void ET(System.Xml.XmlElement element)
        {
            GearFlanks[] flanks = new GearFlanks[]{GearFlanks.FlankA,
            GearFlanks.FlankB};
            PQU[] pairs = new PQU[]{loadDistribution.ITGT,
            loadDistribution.PTGT};

            foreach (GearFlanks flank in flanks) {
                foreach (PQU pair in pairs) {
                    // Only gear and flank sets that are present are written, so a load gives nulls
                    // for the rest.
                    if (this.CT(pair.MFW, flank)) {
                        System.String name = JT(pair.MFW, flank);
                        System.Xml.XmlElement dataElement = HRV.WT(element, name);
                        foreach (XHU item in this.RT(pair.MFW, flank)) {
                            item.ZHV(dataElement, "Item", false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the name of the XML element holding the data for the specified gear and flank.
        /// </summary>
        protected System.String JT(JCU gear, GearFlanks flank)
        {
            System.String name;

            if (flank == GearFlanks.FlankA) {
                // Flank A is written under "Left" names and flank B under "Right"; renaming them
                // breaks reading of saved files.
                if (gear == GearSet.ITGT) {
                    name = "PinionLeftContactStiffness";
                } else {
                    name = "WheelLeftContactStiffness";
                }
            } else {
                if (gear == GearSet.ITGT) {
                    name = "PinionRightContactStiffness";
                } else {
                    name = "WheelRightContactStiffness";
                }
            }
            return name;
        }


        private CCU GearSet
        {
            get { return loadDistribution.MFW; }
        }



        /// <summary>
        /// Returns data for specified gear and flank.
        /// </summary>
        public XHU[] RT(JCU gear, GearFlanks flank)
        {
            XHU[] data;
            if (flank == GearFlanks.FlankA) {
                if (gear == GearSet.ITGT) {
                    data = pinionFlankAData;
                } else {
                    data = wheelFlankAData;
                }
            } else {
                if (gear == GearSet.ITGT) {
                    data = pinionFlankBData;
                } else {
                    data = wheelFlankBData;
                }
            }
            return data;
        }

        /// <summary>
        /// Sets given data set.
        /// </summary>
        public void KT(XHU[] data, PQU pair, GearFlanks flank)
        {
            if (flank == GearFlanks.FlankA) {
                if (pair == loadDistribution.ITGT) {
                    pinionFlankAData = data;
                } else {
                    wheelFlankAData = data;
                }
            } else {
                if (pair == loadDistribution.ITGT) {
                    pinionFlankBData = data;
                } else {
                    wheelFlankBData = data;
                }
            }
        }

        /// <summary>
        /// Returns true if specified data set is available.
        /// </summary>
        public bool CT(JCU gear, GearFlanks flank)
        {
            return RT(gear, flank) != null;
        }

        /// <summary>
        /// Returns true if all nodes available for given flank.
        /// </summary>
        public bool CT(GearFlanks flank)
        {
            // Both gears must hold data for the flank.
            return ((RT(GearSet.ITGT, flank) != null)
                    && (RT(GearSet.PTGT, flank) != null));
        }

        /// <summary>
        /// Calls <see cref="XHU.Dispose()"/> method on stored stress compliance data.
        /// </summary>
        public void Dispose()
        {
            // Null arrays and null items are passed over, so disposing partly loaded output is
            // allowed.
            foreach (XHU[] data in VUV.UG<XHU[]>(new XHU[][] {
                     pinionFlankAData, pinionFlankBData, wheelFlankAData, wheelFlankBData
                 })) {
                foreach (XHU item in VUV.UG<XHU>(data)) {
                    item.Dispose();
                }
            }
        }
    }
}
