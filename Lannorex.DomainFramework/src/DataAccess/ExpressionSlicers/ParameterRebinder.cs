/*
 * Moves a predicate written against one parameter onto another, so several lambdas can share one
 * parameter and be joined into one body. Rebind makes a visitor for one from/to pair. VisitMember
 * turns member reads on the old parameter into reads of the same-named property on the new one.
 * VisitParameter handles any remaining use, casting the new parameter back to the old type when
 * the types differ.
 */
using System.Linq.Expressions;

namespace Lannorex.DomainFramework.DataAccess.ExpressionSlicers
{
    /// <summary>
    /// Переносит тело лямбды на другой параметр. Обращение к свойству старого параметра
    /// становится обращением к одноименному свойству нового (p.IsDeleted сущности, а не интерфейса).
    /// </summary>
    internal class ParameterRebinder : ExpressionVisitor
    {
        private readonly ParameterExpression _from;
        private readonly ParameterExpression _to;

        private ParameterRebinder(ParameterExpression from, ParameterExpression to)
        {
            _from = from;
            _to = to;
        }

        public static Expression Rebind(Expression body, ParameterExpression from, ParameterExpression to)
        {
            return new ParameterRebinder(from, to).Visit(body);
        }

        protected override Expression VisitMember(MemberExpression node)
        {
            // Only member reads made directly on the old parameter are rewritten. If the new type
            // has no property of that name, the base visit reaches VisitParameter and the read
            // becomes ((OldType)newParam).Member instead.
            if (node.Expression == _from && _from.Type != _to.Type)
            {
                var property = _to.Type.GetProperty(node.Member.Name);
                if (property != null)
                {
                    return Expression.Property(_to, property);
                }
            }
            return base.VisitMember(node);
        }

        protected override Expression VisitParameter(ParameterExpression node)
        {
            // Other parameters, such as those of nested lambdas, are left as they are.
            if (node != _from)
            {
                return node;
            }
            return _from.Type == _to.Type ? (Expression)_to : Expression.Convert(_to, _from.Type);
        }
    }
}
