/*
 * Abstract base that keeps a CCG owner, can load itself from XML, and passes PGV on to that owner
 * after its own IOO.
 */
using System.ComponentModel;
using System.Xml;

namespace CALLEMEX {
    [Description("Modification")]
    public abstract class ICG : HDV {

        private readonly CCG parent;

        protected ICG(CCG owner) {
            parent = owner;
        }

        protected ICG(XmlElement element, CCG owner) {
            parent = owner;
            // The owner is assigned first, so REGT already returns it while UG runs.
            HRV.UG(element, this);
        }

        public virtual bool STV {
            get { return false; }
        }

        public CCG REGT {
            get { return parent; }
        }

        public void PGV() {
            IOO();
            REGT.PGV();
        }
    }
}
