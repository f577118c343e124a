using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace CALLEMEX
{
    /// <summary>
    /// The path of properties from an owner type to a value of type P, built member by member from
    /// expressions: a design constraint's property path. A collection's items start a new path at
    /// their own type, since a constraint is checked on each gear and mesh of a design in turn.
    /// </summary>
    public class ExpandableExpression<P> : ReportablePropertyPath
    {
        public ExpandableExpression(Type ownerType, IEnumerable<string> path, string member)
            : base(ownerType ?? typeof(P), (path ?? Enumerable.Empty<string>()).Concat(member == null ? new string[0] : new[] { member }))
        {
        }

        public ExpandableExpression(IEnumerable<string> path, string member)
            : this(null, path, member)
        {
        }

        public ExpandableExpression<T> Member<T>(Expression<Func<P, T>> member)
        {
            Expression body = member.Body is UnaryExpression unary ? unary.Operand : member.Body;
            return new ExpandableExpression<T>(OwnerType, Path, ((MemberExpression)body).Member.Name);
        }

        public ExpandableExpression<T> EachMember<T>(Expression<Func<P, IEnumerable<T>>> items)
        {
            return new ExpandableExpression<T>(typeof(T), null, null);
        }
    }
}
