using System;

namespace CALLEMEX
{
    /// <summary>
    /// A factory that makes an object of a registered type from an input.
    /// </summary>
    public class DDV<TIn, TOut> : GDV<Func<TIn, TOut>>
    {
        public DDV(Type P, Func<TIn, TOut> TT) : base(P, TT)
        {
        }
    }
}
