using System.ComponentModel;
using CALLEMEX.Utility;

namespace CALLEMEX
{
    [Description("Plunge Shaving Dynamics Settings")]
    public sealed class VND : CallemexNotifiableObject
    {
        public enum PlungeShavingDynamicAccuracy
        {
            MediumAccuracy,
            HighAccuracy
        }

        public enum PlungeShavingDynamicFlank
        {
            LeftFlank,
            RightFlank
        }

        public enum PlungeShavingDynamicsSection
        {
            CentreSection,
            ThreeSections,
            CustomSpecify
        }

        private static VND instance;
        private PlungeShavingDynamicAccuracy accuracy = PlungeShavingDynamicAccuracy.MediumAccuracy;
        private PlungeShavingDynamicFlank flank = PlungeShavingDynamicFlank.LeftFlank;
        private PlungeShavingDynamicsSection section = PlungeShavingDynamicsSection.CentreSection;

        private VND()
        {
        }

        public static VND LYY => instance ?? (instance = new VND());

        [SFL("Accuracy")]
        public PlungeShavingDynamicAccuracy WTJT
        {
            get => accuracy;
            set
            {
                if (accuracy == value) return;
                accuracy = value;
                onPropertyChanged();
            }
        }

        [SFL("Flank")]
        public PlungeShavingDynamicFlank YTJT
        {
            get => flank;
            set
            {
                if (flank == value) return;
                flank = value;
                onPropertyChanged();
            }
        }

        [SFL("Section")]
        public PlungeShavingDynamicsSection BTJT
        {
            get => section;
            set
            {
                if (section == value) return;
                section = value;
                onPropertyChanged();
            }
        }
    }
}
