/*
 * Reads the member name from a GXL lambda after stripping Convert and ConvertChecked nodes;
 * GetName and the GetLambdaName extension forward to NameOf.
 */
using System.Linq.Expressions;

namespace CALLEMEX
{
    /// <summary>
    /// The name of the property that an expression reads.
    /// </summary>
    public static class PropertyNames
    {
        public static string NameOf(object owner, Expression<GXL> property)
        {
            Expression body = property.Body;
            while (body is UnaryExpression unary && (unary.NodeType == ExpressionType.Convert || unary.NodeType == ExpressionType.ConvertChecked))
            {
                body = unary.Operand;
            }

            // A body that is not a member read after unwrapping fails this cast with
            // InvalidCastException, and a field name is returned just as a property name is.
            return ((MemberExpression)body).Member.Name;
        }

        public static string GetName(object owner, Expression<GXL> property) => NameOf(owner, property);

        public static string GetLambdaName(this object owner, Expression<GXL> property) => NameOf(owner, property);
    }
}
