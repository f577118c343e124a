namespace CALLEMEX
{
    // The motion by which a cutter generates a gear, as functions of the parameter of the cutter
    // curve: the tool's own movement CT, its fixed placement FT and the gear's turn RT about its
    // axis (none when null). XT is the whole motion: it takes the cutter point at a parameter into
    // the frame of the gear, as the motion stands at that parameter.
    public class FRD
    {
        public KGE CT { get; set; }

        public KGE FT { get; set; }

        public HGE RT { get; set; }

        public KGE XT
        {
            get
            {
                KGE tool = KGE.XT(FT ?? WTE.IT(), CT ?? WTE.IT());
                return RT == null ? tool : KGE.XT(new KGE(EZP.ZVOT, RT), tool);
            }
        }
    }
}
