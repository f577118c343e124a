using System;
using System.Linq.Expressions;

namespace CALLEMEX
{
    public static class XGL
    {
        // Name of the chart series that shows the original design.
        public const string JCN = "Original Design";

        public static VUN.OQ UPY<T, S>(T P, Expression<Func<T, S>> TT) => VUN.OQ.KR(P, TT);
    }
}
