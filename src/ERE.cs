/*
 * Wraps report content in a fixed HTML page declaring UTF-8; null content yields an empty body.
 */
namespace CALLEMEX
{
    // A whole HTML page holding report content.
    public class ERE
    {
        public ERE(MRE content)
        {
            Content = content;
        }

        public MRE Content { get; }

        public string Html => "<!DOCTYPE html><html><head><meta charset=\"utf-8\"/></head><body>" + Content?.JCPT + "</body></html>";

        public override string ToString() => Html;
    }
}
