/*
 * Turns lambda expressions into member names for property-change notification, and runs a compiled
 * expression on an instance.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace CALLEMEX
{
    public static class YFL
    {
        public static string MT(object owner, LambdaExpression expression) => MemberName(expression.Body);

        public static string MT<T>(Expression<Func<T, object>> expression) => MemberName(expression.Body);

        // Tells the handlers, if any, that the member named by GT of TT has changed.
        public static void OnMemberChanged(this PropertyChangedEventHandler P, object TT, LambdaExpression GT) =>
            P?.Invoke(TT, new PropertyChangedEventArgs(MemberName(GT.Body)));

        /// <summary>
        /// Compiles the expression anew on every call before running it on instance.
        /// </summary>
        public static V CT<T, V>(Expression<Func<T, V>> expression, T instance) => expression.Compile()(instance);

        private static string MemberName(Expression body)
        {
            // Strips conversion nodes, such as the boxing Convert that Func<T, object> adds for
            // value-type members, so x => x.Count still gives Count.
            while (body is UnaryExpression unary)
                body = unary.Operand;
            if (body is MemberExpression member)
                return member.Member.Name;
            if (body is MethodCallExpression call)
                return call.Method.Name;
            // A body that names no member, such as a constant, is rejected.
            throw new ArgumentException("The expression does not name a member.", nameof(body));
        }
    }
}
