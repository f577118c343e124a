/*
 * Reads member names out of lambdas such as () => x.Width.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace CALLEMEX
{
    public static class ReportableProperties
    {
        public static IEnumerable<string> NamesOf(object owner, params Expression<Func<object>>[] properties) =>
            properties.Select(p => p.Body is UnaryExpression u ? u.Operand : p.Body).OfType<MemberExpression>().Select(m => m.Member.Name);
    }
}
