namespace CALLEMEX
{
    /// <summary>
    /// The values of a hob's data sheet, from which a hob design is made (VYD.CreateFromDataSheet).
    /// Lengths in metres, angles in radians; a normal module of 0 is taken from the module and lead
    /// angle, a tip radius of 0 means a full edge radius.
    /// </summary>
    public sealed class HobDataSheet
    {
        public double Addendum { get; set; }

        public double Dedendum { get; set; }

        public double PressureAngle { get; set; }

        public double NormalModule { get; set; }

        public double Module { get; set; }

        public double LeadAngle { get; set; }

        public double TipRadius { get; set; }

        public double Protuberance { get; set; }

        public double ProtuberanceAngle { get; set; }

        public double SemiToppingStart { get; set; }

        public double SemiToppingAngle { get; set; }
    }
}
