/*
 * Holds a shared setting for the quality grade type, stored in the field tagged XmlData and
 * reached through the current store's GearQualitySettings instance.
 */
using System.ComponentModel;
using CALLEMEX.Gears;
using CALLEMEX.Utility;

namespace CALLEMEX
{
    [Description("Gear Quality Settings")]
    public sealed class GearQualitySettings : CALLEMEXSharedSettings
    {
        [CALLEMEX.Utility.FileIO.XmlData("QualityGradeType")]
        QualityGradeTypes qualityGradeType;

        public static GearQualitySettings Instance => SharedSettingsStore.Current.Get<GearQualitySettings>();

        public QualityGradeTypes QualityGradeType
        {
            get { return qualityGradeType; }
            set
            {
                // Assigning the value it already holds returns early, so listeners are not asked
                // to redo geometry and calculation.
                if (qualityGradeType != value)
                {
                    qualityGradeType = value;
                    OnPropertyChanged(UpdateRequirements.GeometryAndCalculation);
                }
            }
        }
    }
}
