namespace CALLEMEX
{
    // Micro geometry read from an LDP file for a gear pair: per gear, whether its modifications
    // are imported, their values, and the file of its measured flank.
    public sealed class WKV
    {
        // Import the first / second gear's modifications; limits from the contact; estimated root
        // relief start; keep the loaded measured data active.
        public bool VI { get; set; }
        public bool LI { get; set; }
        public bool II { get; set; }
        public bool AI { get; set; }
        public bool IV { get; set; }
        public bool AV { get; set; }

        // Files of the measured flanks of the first and second gear.
        public string XV { get; set; }
        public string FV { get; set; }

        public double AN { get; set; }
        public double AP { get; set; }
        public double BP { get; set; }
        public double DN { get; set; }
        public double DO { get; set; }
        public double DP { get; set; }
        public double EP { get; set; }
        public double FP { get; set; }
        public double GO { get; set; }
        public double HO { get; set; }
        public double HP { get; set; }
        public double IN { get; set; }
        public double IP { get; set; }
        public double JN { get; set; }
        public double KP { get; set; }
        public double KN { get; set; }
        public double LN { get; set; }
        public double MP { get; set; }
        public double NI { get; set; }
        public double NN { get; set; }
        public double NP { get; set; }
        public double OI { get; set; }
        public double ON { get; set; }
        public double OP { get; set; }
        public double PN { get; set; }
        public double PP { get; set; }
        public double QN { get; set; }
        public double RN { get; set; }
        public double RP { get; set; }
        public double SP { get; set; }
        public double TO { get; set; }
        public double UN { get; set; }
        public double UP { get; set; }
        public double VN { get; set; }
        public double VP { get; set; }
        public double WI { get; set; }
        public double WN { get; set; }
        public double XN { get; set; }
        public double XP { get; set; }
        public double YN { get; set; }
        public double YP { get; set; }
        public double ZP { get; set; }
    }
}
