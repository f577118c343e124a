/*
 * An SFL taking a name and any UVL features, adding nothing else.
 */
namespace CALLEMEX.Utility.Property
{
    public sealed class ReportablePropertyNameAttribute : CALLEMEX.SFL
    {
        public ReportablePropertyNameAttribute(string name, params UVL[] features)
            : base(name, features)
        {
        }
    }
}
