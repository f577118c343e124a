namespace CALLEMEX
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    /// <summary>
    /// The base of property labels: Name is the name of the member that the label is on.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public abstract class NFL : Attribute
    {
        public MemberInfo Member { get; set; }

        public string Name => Member?.Name;

        // The labels of the labelled properties of P, each bound to its property; inherited ones too when TT is set.
        public static IEnumerable<NFL> TG(object P, bool TT)
        {
            var flags = BindingFlags.Instance | BindingFlags.Public | (TT ? 0 : BindingFlags.DeclaredOnly);
            foreach (PropertyInfo property in P.GetType().GetProperties(flags))
            {
                var label = property.GetCustomAttributes(typeof(NFL), true).OfType<NFL>().FirstOrDefault();
                if (label == null) continue;
                label.Member = property;
                yield return label;
            }
        }

        // The property of P with the name or label TT (its first label), else null.
        public static PropertyInfo CT(object P, string TT) =>
            P?.GetType().GetProperties().FirstOrDefault(property => property.Name == TT || property.GetCustomAttributes(typeof(SFL), true).OfType<SFL>().FirstOrDefault()?.Name == TT);
    }
}
