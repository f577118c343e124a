/*
 * Builds PropertyStub objects for targetType from lambdas over T, keeping Owner and Path for
 * callers to read.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;

namespace CALLEMEX
{
    /// <summary>
    /// Makes the property stubs of a target type from member expressions on T.
    /// </summary>
    public sealed class PropertyStubFactory<T>
    {
        private readonly Type targetType;

        public PropertyStubFactory(Type targetType, PropertyStub owner, string path)
        {
            this.targetType = targetType;
            Owner = owner;
            Path = path;
        }

        public PropertyStub Owner { get; }

        public string Path { get; }

        public PropertyStub CreateProperty<TProperty>(Expression<Func<T, TProperty>> expression)
        {
            // The body must be a direct member read: a conversion wrapper or a field read makes
            // one of these casts throw InvalidCastException.
            var property = (PropertyInfo)((MemberExpression)expression.Body).Member;
            // The property is taken from T's lambda, but the stub is tied to targetType and always
            // created with true.
            return new PropertyStub(targetType, property, true);
        }
    }
}
