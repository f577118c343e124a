/*
 * Pairs a design with a UUU set load case through the VDU base; the XML constructor lets the base
 * finish first, then passes the element to WHV, and MFW recasts the base design as RNU.
 */
using System.Xml.Serialization;
using System.Xml;
using System.ComponentModel;

namespace CALLEMEX
{
    [Description("Conical Gear Load Case")]
    public class TUU : VDU
    {
        public TUU(JCU design, UUU setLoadCase) : base(design, setLoadCase)
        { }
        public TUU(System.Xml.XmlElement element, RNU design, UUU setLoadCase) : base(design, setLoadCase)
        {
            this.WHV(element);



        }
        public RNU MFW
        {
            get { return (RNU)(base.MFW); }
        }
    }
}
