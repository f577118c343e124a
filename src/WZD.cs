/*
 * Sets up a rough cutter simulation that can only be created through EGO, which runs GKQT<P>
 * before adding sub-simulations. AddSimulations builds five HSD instances with FKQT for minimum,
 * average, maximum and nominal extents and registers them through nine DUQT and JTQT calls.
 */
using System.ComponentModel;
using CALLEMEX.Gears.GearDesigns.Cylindrical;

namespace CALLEMEX {
    [Description("Rough Cutter Simulation")]
    public sealed class WZD : NSD {
        WZD( IYD owner, JKD machine, FZD settings ) : base( owner, machine, settings, machine.CRET, true ) { }

        public static WZD EGO<P>( DZU context, IYD owner, JKD machine, FZD settings) where P:RSD, new() {
            WZD simulation=new WZD( owner,machine,settings);
            simulation.GKQT<P>();
            simulation.AddSimulations( context );
            return simulation; }
        /// <summary>
        /// Minimum, average and maximum each feed one DUQT and one JTQT call, EKQT alone gets the
        /// MQL.RNV minimum, and nominal goes to KKQT and CKQT.
        /// </summary>
        void AddSimulations( DZU context ) { HSD minimum=FKQT( MQL.UNV ,ToleranceExtents.Minimum),average=FKQT( MQL.FPV,ToleranceExtents.Average),maximum=FKQT( MQL.MNV ,ToleranceExtents.Maximum);HSD nominal=
            FKQT( MQL.FPV ,ToleranceExtents.Nominal);DKQT.DUQT( context, this, true, null, minimum ) ;UKQT.DUQT( context,this,true, null, average );MKQT.DUQT( context,this,
            true ,null ,maximum);JKQT.JTQT( context, this, true, null, minimum );QKQT.JTQT( context ,this,true,null,average);RKQT.JTQT( context, this, true ,null ,maximum);EKQT.DUQT( context ,
            this,true,null,FKQT( MQL.RNV,ToleranceExtents.Minimum));KKQT.DUQT( context,this,true ,null ,nominal);CKQT.JTQT( context ,this ,true ,null ,nominal);}}}
