/*
 * Holds a measurement number paired with an angle theta, with no logic beyond storing the two
 * values.
 */
namespace CALLEMEX
{

    public sealed class HelpMeasureRot
    {
        private int number;
        private double theta;

        public HelpMeasureRot()
        {
        }

        public int MeasurementNumber { get => number; set => number = value; }

        public double Theta { get => theta; set => theta = value; }
    }
}
