namespace CALLEMEX
{
    /// <summary>
    /// Gear Design Component under the names that the gear, set and mesh designs use.
    /// </summary>
    public abstract class RCU : GearDesignComponent
    {
        public bool ZBRT() => HasErrorsOrWarnings();

        public bool EHGT() => HasErrors();

        public bool SBRT() => IsValid();

        public bool HZRT() => HasWarnings();

        public virtual void NHL() => DisposeEvents();

        public virtual void TGL(VJG P) => Render(new RenderRequestEventArgs(P.TT));

        public virtual COM PCO(bool forPrint) => new COM();
    }
}
