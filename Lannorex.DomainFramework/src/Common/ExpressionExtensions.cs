/*
 * Walks a member-access chain such as p.A.B inward, through any casts, to find whether it starts
 * at a lambda parameter.
 */
using System.Linq.Expressions;

namespace Lannorex.DomainFramework.Common
{
    /// <summary>
    /// Расширения для деревьев выражений.
    /// </summary>
    public static class ExpressionExtensions
    {
        /// <summary>
        /// Цепочка обращений к членам начинается с параметра лямбды (а не с захваченной константы).
        /// </summary>
        public static bool HasParameter(this MemberExpression expression)
        {
            Expression current = expression;
            while (current != null)
            {
                if (current is ParameterExpression)
                {
                    return true;
                }
                // Unwrapping casts lets ((IEntity)p).Id still count as rooted at p.
                if (current.NodeType == ExpressionType.Convert || current.NodeType == ExpressionType.ConvertChecked)
                {
                    current = ((UnaryExpression)current).Operand;
                }
                else if (current is MemberExpression)
                {
                    // A static member has a null Expression, so the loop ends and returns false.
                    current = ((MemberExpression)current).Expression;
                }
                else
                {
                    // Constants, such as a captured closure, and method calls mean the value does
                    // not come from the parameter.
                    return false;
                }
            }
            return false;
        }
    }
}
