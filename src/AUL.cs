namespace CALLEMEX
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Xml;

    /// <summary>
    /// Writes [BJV] members and value lists to XML in the form that HRV reads.
    /// </summary>
    public static class AUL
    {
        // Writes every [BJV] member of TT (as its type DT, when given) into the element P.
        public static void ET(object P, object TT, bool GT = false, Type DT = null)
        {
            var element = (XmlElement)P;
            foreach (var member in HRV.SavedMembers(DT ?? TT.GetType()))
            {
                object value = member.Get(TT);
                if (value == null) continue;
                if (HRV.IsSimple(member.Type))
                {
                    element.NT(member.Name, value);
                }
                else if (HRV.ItemType(member.Type) != null)
                {
                    XmlElement list = element.WT(member.Name);
                    foreach (object item in (IEnumerable)value) KUL.MT(item, list, "Item", null, GT, false);
                }
                else
                {
                    KUL.MT(value, element, member.Name, null, GT, false);
                }
            }
        }

        public static void ET(this XmlElement P, object TT, bool GT = false, Type DT = null) => ET((object)P, TT, GT, DT);

        public static void RT<T>(XmlElement P, IEnumerable<T> TT, string GT, bool DT) => P.NT(GT, TT);

        // Copies the saved state of TT into P.
        public static void MT(object P, object TT)
        {
            var document = new XmlDocument();
            XmlElement element = document.WT("Copy");
            ET(element, TT);
            HRV.UG(element, P);
        }
    }
}
