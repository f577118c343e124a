namespace CALLEMEX
{
    /// <summary>
    /// A property that opens an outside program on an object (the Gleason CAGE program on the
    /// set's CAGE gear set): the object and the button's text.
    /// </summary>
    public sealed class IntegratedLauncher
    {
        public IntegratedLauncher(object target, string text)
        {
            Target = target;
            Text = text;
        }

        public object Target { get; }

        public string Text { get; }

        public override string ToString() => Text;
    }
}
