namespace CALLEMEX
{
    [System.ComponentModel.Description("Use ISO633652003 Materials Changed Undoable Args")]
    public sealed class FRG : EOV<bool>
    {
        [BJV("MaterialTypeChangedArgs")]
        private readonly KRG materialTypeChangedArgs;

        /// <summary>
        /// Constructor for the <see cref="FRG"/> class.
        /// </summary>
        /// <param name="sender">The object who generated this event.</param>
        /// <param name="oldValue">The old setting.</param>
        /// <param name="newValue">The new setting of using 2003 Materials or not.</param>
        /// <param name="materialTypeChangedArgs"></param>
        public FRG(ATL sender, bool oldValue, bool newValue, KRG materialTypeChangedArgs) : base(new DDL(sender, ""), oldValue, newValue) 
        { 
            this.materialTypeChangedArgs = materialTypeChangedArgs; 
        }
        /// <summary>
        /// Constructor for CALLEMEX.IO classes to assist in automatically adding/removing annotation from/to the dictionary so information remains up to date.
        /// </summary>
        public FRG()
        {
        }
        /// <summary>
        /// Restores the flag first and then undoes the nested material change, so the material ends
        /// in its earlier state on both counts.
        /// </summary>
        public override void VOO(object obj)
        {
            AHD mat=HLQG<AHD>(obj);
            mat.WQMT = YVQG;
            materialTypeChangedArgs.VOO(obj);
        }
        /// <summary>
        /// Sets the flag and then replays the nested material change, in the same order as undo.
        /// </summary>
        public override void LOO(object obj)
        {
            AHD mat=HLQG<AHD>(obj);
            mat.WQMT = WVQG;
            materialTypeChangedArgs.LOO(obj);
        }

        /// <summary>
        /// Handle the set method being called for the original property.
        /// </summary>
        /// <param name="sender">The root object who's property was being set.</param>
        /// <param name="value">The value the property was being set to.</param>
        public override void OHV(ATL sender, object value)
        {
            // The base handling runs first, and then the same call is forwarded so the nested
            // arguments stay in step.
            base.OHV(sender, value);

            materialTypeChangedArgs.OHV(sender, value);
        }
    }
}
