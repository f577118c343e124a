namespace CALLEMEX
{
    /// <summary>
    /// A report the program offers on an object: a named piece of content.
    /// </summary>
    public class MastaReport
    {
        public string Name { get; set; }

        public virtual string Content => "";
    }
}
