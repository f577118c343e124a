using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    // The helix manufacture error of a hob: the errors of a rack tool, and a height offset for
    // each tooth (gash) of the hob.
    [Description("Hob Helix Manufacture Error")]
    public sealed class CND : EXD
    {
        private readonly VYD hob;
        private BCV heightVariation;

        public CND(VYD hob) : base(hob)
        {
            this.hob = hob;
        }

        // Sized to the hob's number of gashes each time it is read.
        [DisplayNameWithUnit("Tooth Height Variation")]
        public BCV HeightVariation
        {
            get
            {
                if (heightVariation == null)
                    heightVariation = new BCV(SCV.SU, "Tooth Height Variation");
                heightVariation.LYOT(hob.BAJT);
                return heightVariation;
            }
            set
            {
                heightVariation = value;
                onPropertyChanged();
            }
        }

        // The height offset of each tooth.
        public List<double> YHJT => HeightVariation.JCIT.ToList();

        // Whether there is any error.
        public bool CBET => RBET || YHJT.Any(h => h != 0);

        public override string Name => "Hob Helix Manufacture Error";
    }
}
