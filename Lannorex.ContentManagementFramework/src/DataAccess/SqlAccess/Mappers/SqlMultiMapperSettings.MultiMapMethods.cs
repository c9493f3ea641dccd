namespace Lannorex.ContentManagementFramework.DataAccess.SqlAccess.Mappers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;

    using Lannorex.DomainFramework.Domain;

    /// <summary>
    ///     Контейнер настроек маппинга
    /// </summary>
    internal class SqlMultiMapperSettings
    {
        /// <summary>
        ///     Метаинформация о генерирующем методе  <see cref="EntityObjectExtensions" /> для каждого лямбда-выражения маппинга
        /// </summary>
        public static readonly Lazy<IEnumerable<IntPtr>> MultiMapMethodInfos =
            new Lazy<IEnumerable<IntPtr>>(
                () =>
                new[]
                    {
                        (Expression<Func<IEntityObject, object>>)(p => p.MultiMap((object x) => new object[] { }, (object x) => new object(), null)),

                        (Expression<Func<IEntityObject, object>>)(p => p.MultiMap((object x) => new object(), (object x) => new object(), null)),

                        (Expression<Func<IEntityObject, object>>)(p => p.MultiMap((object x) => new object[] { }, (object x) => new object[] { }, null)),

                        (Expression<Func<IEntityObject, object>>)(p => p.MultiMap((object x) => new object(), (object x) => new object[] { }, null)),

                        (Expression<Func<IEntityObject, object>>)(p => p.MultiMap<object, object>((object x) => new object(), null)),

                        (Expression<Func<IEntityObject, object>>)(p => p.MultiMap<object, object>((object x) => new object[] { }, null))
                    }.Select(expression => ((MethodCallExpression)expression.Body).Method.GetGenericMethodDefinition().MethodHandle.Value).ToArray());
    }
}
