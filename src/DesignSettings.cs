using System.Xml;
using CALLEMEX.Utility;

namespace CALLEMEX
{
    // Settings for designs of one kind of gear: a change asks the designs for the update it needs,
    // and the settings report their status in HTML.
    public abstract class DesignSettings : CALLEMEXSharedSettings
    {
        private HTMLStatuses status;

        protected DesignSettings()
        {
        }

        protected DesignSettings(DesignSettings other) : base(other)
        {
        }

        public new HTMLStatuses Status
        {
            get
            {
                if (status == null)
                {
                    var building = new HTMLStatuses();
                    updateStatus(building);
                    status = building;
                }
                return status;
            }
        }

        protected virtual void updateStatus(HTMLStatuses status)
        {
        }

        protected void SetUpdateRequired(UpdateRequirements updateRequirement)
        {
            status = null;
            OnPropertyChanged(updateRequirement);
        }

        public virtual void Parse(XmlElement element)
        {
            status = null;
            ReadFromXml(element);
        }
    }
}
