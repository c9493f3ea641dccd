using System;
using System.Linq.Expressions;

namespace Lannorex.DomainFramework.DataAccess.ExpressionSlicers
{
    /// <summary>
    /// Добавляет к условию поиска текущий срез данных типа.
    /// </summary>
    public static class SlicerHelper
    {
        /// <summary>
        /// Условие AND срез; без условия - срез, без среза - условие (оба могут быть null).
        /// </summary>
        public static Expression<Func<TEntity, bool>> AdaptEpression<TEntity>(Expression<Func<TEntity, bool>> expression)
        {
            var slicer = SlicerServiceFacade.Scope.GetCurrentSlicer(typeof(TEntity)) as Expression<Func<TEntity, bool>>;
            if (slicer == null)
            {
                return expression;
            }
            if (expression == null)
            {
                return slicer;
            }
            var parameter = expression.Parameters[0];
            var slicerBody = ParameterRebinder.Rebind(slicer.Body, slicer.Parameters[0], parameter);
            return Expression.Lambda<Func<TEntity, bool>>(Expression.AndAlso(expression.Body, slicerBody), parameter);
        }
    }
}
