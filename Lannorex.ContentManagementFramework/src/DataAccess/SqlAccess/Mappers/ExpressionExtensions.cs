namespace Lannorex.ContentManagementFramework.DataAccess.SqlAccess.Mappers
{
    using System;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Reflection;

    /// <summary>
    ///     The expression extensions.
    /// </summary>
    internal static class ExpressionExtensions
    {
        /// <summary>The member name.</summary>
        /// <param name="expression">The expression.</param>
        /// <typeparam name="T">Type argument</typeparam>
        /// <typeparam name="TProperty">Type argument</typeparam>
        /// <returns>The System.String.</returns>
        public static string MemberName<T, TProperty>(this Expression<Func<T, TProperty>> expression)
        {
            // Only the body is passed on, so p => p, a method call or a field access throws
            // InvalidOperationException here.
            return expression.Body.MemberName();
        }

        /// <summary>The property info.</summary>
        /// <param name="expression">The expression.</param>
        /// <returns>Property info</returns>
        public static PropertyInfo PropertyInfo(this Expression expression)
        {
            MemberExpression memberExpression = expression as MemberExpression;
            // A lambda typed to return object boxes a value-type property, so the body becomes a
            // Convert node around the member access. Unwrapping it lets x => (object)x.Id work.
            if(expression.NodeType == ExpressionType.Convert)
            {
                memberExpression = ((UnaryExpression)expression).Operand as MemberExpression;
            }
            else if (expression.NodeType == ExpressionType.MemberAccess)
            {
                memberExpression = expression as MemberExpression;
            }

            // Node types other than Convert and MemberAccess leave this null, as does a Convert
            // around a non-member expression.
            if (memberExpression == null)
            {
                throw new InvalidOperationException("Expression must be a member expression");
            }

            // A field access is also a MemberExpression, so it is rejected here rather than
            // returning null.
            if (memberExpression.Member.MemberType != MemberTypes.Property)
            {
                throw new InvalidOperationException("Expression has to provide access to property");
            }

            return memberExpression.Member as PropertyInfo;
        }

        /// <summary>The member name.</summary>
        /// <param name="expression">The expression.</param>
        /// <returns>The System.String.</returns>
        public static string MemberName(this Expression expression)
        {
            return expression.PropertyInfo().Name;
        }


        /// <summary>The attribute of the member.</summary>
        /// <typeparam name="TAttribute">The type of the attribute</typeparam>
        /// <typeparam name="TModel">The type of the model.</typeparam>
        /// <typeparam name="TProperty">The type of the property.</typeparam>
        /// <param name="expression">The expression.</param>
        /// <returns>The first attribute found, or null.</returns>
        public static TAttribute GetAttribute<TAttribute, TModel, TProperty>(
            this Expression<Func<TModel, TProperty>> expression) where TAttribute : Attribute
        {
            // Unlike PropertyInfo, this does not unwrap Convert, so a boxed value-type property
            // throws here. Fields are accepted.
            var memberExpression = expression.Body as MemberExpression;
            if (memberExpression == null)
            {
                throw new InvalidOperationException("Expression must be a member expression");
            }

            // Inherited attributes are included. If several match, the first one returned by
            // reflection wins, and its order is not defined.
            return memberExpression.Member.GetCustomAttributes(typeof(TAttribute), true).FirstOrDefault() as TAttribute;
        }
    }
}
