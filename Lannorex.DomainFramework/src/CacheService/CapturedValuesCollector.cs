using System.Collections.Generic;
using System.Linq.Expressions;

namespace Lannorex.DomainFramework.CacheService
{
    /// <summary>
    /// Значения переменных, захваченных выражением (p =&gt; p.Id == id дает значение id): текст
    /// выражения их не содержит, а ключ кэша должен от них зависеть.
    /// </summary>
    internal class CapturedValuesCollector : ExpressionVisitor
    {
        private readonly List<object> _values = new List<object>();

        public static IList<object> Collect(Expression expression)
        {
            var collector = new CapturedValuesCollector();
            collector.Visit(expression);
            return collector._values;
        }

        protected override Expression VisitMember(MemberExpression node)
        {
            Expression root = node;
            while (root is MemberExpression)
            {
                root = ((MemberExpression)root).Expression;
            }
            if (root == null || root is ConstantExpression)
            {
                _values.Add(Expression.Lambda(node).Compile().DynamicInvoke());
                return node;
            }
            return base.VisitMember(node);
        }
    }
}
