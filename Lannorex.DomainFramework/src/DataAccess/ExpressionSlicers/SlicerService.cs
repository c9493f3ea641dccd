/*
 * Keeps registered slicers as (type, factory) pairs and builds one predicate for a given entity
 * type from every slicer whose type is that type, one of its base types or an interface it
 * implements. Add wraps a fixed expression in a factory, so both kinds are stored the same way.
 * ResolveForType calls each matching factory anew, rebinds its body onto one fresh parameter and
 * joins the bodies with AndAlso in registration order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Lannorex.DomainFramework.DataAccess.ExpressionSlicers
{
    /// <summary>
    /// Срезы данных по типам: срез, заданный для типа, базового типа или интерфейса, действует на
    /// все сущности, которые ему соответствуют; несколько срезов объединяются через AND.
    /// </summary>
    public class SlicerService : ISlicerService, ISlicerScope
    {
        private readonly object _syncRoot = new object();
        /// <summary>
        /// Registration order is kept and duplicate types are allowed; each entry adds its own
        /// condition.
        /// </summary>
        private readonly List<KeyValuePair<Type, Func<LambdaExpression>>> _slicers = new List<KeyValuePair<Type, Func<LambdaExpression>>>();

        public void Add<T>(Expression<Func<T, bool>> slicer)
        {
            AddDynamic(() => slicer);
        }

        public void AddDynamic<T>(Func<Expression<Func<T, bool>>> asyncSlicer)
        {
            lock (_syncRoot)
            {
                _slicers.Add(new KeyValuePair<Type, Func<LambdaExpression>>(typeof(T), asyncSlicer));
            }
        }

        /// <summary>
        /// Срез для типа <paramref name="type"/> (Expression&lt;Func&lt;type, bool&gt;&gt;) или null.
        /// </summary>
        public LambdaExpression ResolveForType(Type type)
        {
            List<Func<LambdaExpression>> slicers;
            lock (_syncRoot)
            {
                // The lock covers only copying the matching factories; the factories themselves
                // run outside it.
                slicers = _slicers.Where(p => p.Key.IsAssignableFrom(type)).Select(p => p.Value).ToList();
            }
            if (slicers.Count == 0)
            {
                return null;
            }

            var parameter = Expression.Parameter(type, "p");
            // Factories that return null are skipped. With a null seed the first body is taken as
            // it is, so two slicers give a AndAlso b. If every factory returns null, the result is
            // null.
            var body = slicers
                .Select(p => p())
                .Where(p => p != null)
                .Select(p => ParameterRebinder.Rebind(p.Body, p.Parameters[0], parameter))
                .Aggregate((Expression)null, (left, right) => left == null ? right : Expression.AndAlso(left, right));
            return body == null ? null : Expression.Lambda(typeof(Func<,>).MakeGenericType(type, typeof(bool)), body, parameter);
        }

        public LambdaExpression GetCurrentSlicer(Type type)
        {
            return ResolveForType(type);
        }
    }
}
