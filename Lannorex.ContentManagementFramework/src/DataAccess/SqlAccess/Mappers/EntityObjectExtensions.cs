namespace Lannorex.ContentManagementFramework.DataAccess.SqlAccess.Mappers
{
    using System;
    using System.Collections.Generic;
    using System.Linq.Expressions;

    using Lannorex.DomainFramework.Domain;

    /// <summary>
    ///     Методы-генераторы правил для маппинга сущностей из БД (реализации <see cref="IEntityObject" />)
    /// </summary>
    internal static class EntityObjectExtensions
    {
        /// <summary>
        ///     Сгенерировать правило маппинга, для случая, когда выходной обьект (<typeparamref name="TEntity" />)  является элементом множества
        ///     <see cref="IEnumerable{TEntity}" />  для входного обьекта <typeparamref name="TListEntity" /> на который ссылается
        ///     свойство <paramref name="property" /> ;
        ///     Также, входной обьект, хранит множество выходных, через свойство, которое обратно ссылается на выходной обьект через свойство
        ///     <paramref name="backProperty" />.
        /// </summary>
        /// <typeparam name="TEntity">Тип выходного обьекта, см <see cref="IEntityObject" />.</typeparam>
        /// <typeparam name="TListEntity">Тип входного обьекта.</typeparam>
        /// <param name="obj">Экземпляр входного обьекта (хранит ссылку на множество выходных обьектов).</param>
        /// <param name="property">Путь к свойству, через которое входной обьект ссылается на множество выходных.</param>
        /// <param name="backProperty">Путь к свойству, через которое выходной обьект ссылается на входной.</param>
        /// <param name="keyMatching">Выражение поиска ссылки на входной обьект, в множестве ссылок выходных обьектов.</param>
        /// <returns>Метод выполнения правила маппинга</returns>
        public static Func<object, object, object, bool> MultiMap<TEntity, TListEntity>(
            this IEntityObject obj,
            Expression<Func<TListEntity, IEnumerable<TEntity>>> property,
            Expression<Func<TEntity, TListEntity>> backProperty,
            Expression<Func<TEntity, TListEntity, bool>> keyMatching)
        {
            // This body only returns null. The overload matters for its signature:
            // SqlMultiMapperSettings.MultiMapMethodInfos reads its generic method definition
            // handle from an expression tree that is never compiled or run. If you change the
            // parameter list, also change the matching lambda there, or that entry will bind to a
            // different overload or stop compiling. This is the only overload whose result takes
            // three arguments.
            return default(Func<object, object, object, bool>);
        }

        /// <summary>
        ///     Сгенерировать правило маппинга, для случая, когда выходной обьект (<typeparamref name="TEntity" /> ) ссылается на
        ///     входной обьект <typeparamref name="TListEntity" />  через свойство <paramref name="property" />;
        ///     Также, входной обьект, ссылается на выходной через свойство <paramref name="backProperty" />.
        /// </summary>
        /// <typeparam name="TEntity">Тип выходного обьекта, см <see cref="IEntityObject" />.</typeparam>
        /// <typeparam name="TListEntity">Тип входного обьекта.</typeparam>
        /// <param name="obj">Экземпляр входного обьекта (хранит ссылку на выходной обьект).</param>
        /// <param name="property">Путь к свойству, через которое выходной обьект ссылается на входной.</param>
        /// <param name="backProperty">Путь к свойству, через которое входной обьект ссылается на выходной.</param>
        /// <param name="keyMatching">Выражение поиска подходящего обьекта в множестве ссылок выходных обьектов</param>
        /// <returns>Метод выполнения правила маппинга</returns>
        public static Func<object, object, bool> MultiMap<TEntity, TListEntity>(
            this IEntityObject obj,
            Expression<Func<TListEntity, TEntity>> property,
            Expression<Func<TEntity, TListEntity>> backProperty,
            Expression<Func<TEntity, TListEntity, bool>> keyMatching)
        {
            // This returns null, like the other overloads. Callers that need the rule get this
            // overload by its handle in MultiMapMethodInfos, not by invoking it, so the body has
            // no effect there. The overloads differ only in whether property and backProperty
            // yield one object or an IEnumerable, so keep those shapes distinct or overload
            // resolution becomes ambiguous.
            return default(Func<object, object, bool>);
        }

        /// <summary>
        ///     Сгенерировать правило маппинга, для случая, когда выходной обьект (<typeparamref name="TEntity" />)  является элементом множества
        ///     <see cref="IEnumerable{TEntity}" />  для входного обьекта <typeparamref name="TListEntity" /> на который ссылается
        ///     свойство <paramref name="property" />;
        ///     Также, входной обьект, хранит множество выходных, через свойство <paramref name="backProperty" />.
        /// </summary>
        /// <typeparam name="TEntity">Тип выходного обьекта, см <see cref="IEntityObject" />.</typeparam>
        /// <typeparam name="TListEntity">Тип входного обьекта.</typeparam>
        /// <param name="obj">Экземпляр входного обьекта (хранит ссылку на множество выходных обьектов).</param>
        /// <param name="property">Путь к свойству, через которое входной обьект ссылается на множество выходных.</param>
        /// <param name="backProperty">Путь к свойству, через которое выходной обьект ссылается на множество входных.</param>
        /// <param name="keyMatching">Выражение поиска подходящего обьекта в множестве ссылок выходных обьектов</param>
        /// <returns>Метод выполнения правила маппинга</returns>
        public static Func<object, object, bool> MultiMap<TEntity, TListEntity>(
            this IEntityObject obj,
            Expression<Func<TListEntity, IEnumerable<TEntity>>> property,
            Expression<Func<TEntity, IEnumerable<TListEntity>>> backProperty,
            Expression<Func<TEntity, TListEntity, bool>> keyMatching)
        {
            // This returns null. Both path expressions here yield sequences, which is the shape
            // the third registry lambda builds with object arrays on both sides. If the signature
            // changes, that lambda's shape must change with it.
            return default(Func<object, object, bool>);
        }

        /// <summary>
        ///     Сгенерировать правило маппинга, для случая, когда выходной обьект (<typeparamref name="TEntity" />) ссылается на
        ///     входной обьект <typeparamref name="TListEntity" />  через свойство <paramref name="property" />;
        ///     Также, через свойство <paramref name="backProperty" /> доступно множество обьектов <typeparamref name="TListEntity" />.
        /// </summary>
        /// <typeparam name="TEntity">Тип выходного обьекта, см <see cref="IEntityObject" />.</typeparam>
        /// <typeparam name="TListEntity">Тип входного обьекта.</typeparam>
        /// <param name="obj">Экземпляр входного обьекта (хранит ссылку на выходной обьект).</param>
        /// <param name="property">Путь к свойству, через которое выходной обьект ссылается на входной.</param>
        /// <param name="backProperty">Путь к свойству, через которое выходной обьект ссылается на множество входных.</param>
        /// <param name="keyMatching">Выражение поиска подходящего обьекта в множестве ссылок выходных обьектов</param>
        /// <returns>Метод выполнения правила маппинга</returns>
        public static Func<object, object, bool> MultiMap<TEntity, TListEntity>(
            this IEntityObject obj,
            Expression<Func<TListEntity, TEntity>> property,
            Expression<Func<TEntity, IEnumerable<TListEntity>>> backProperty,
            Expression<Func<TEntity, TListEntity, bool>> keyMatching)
        {
            // This returns null. The property path yields a single object and backProperty yields
            // a sequence, matching the fourth registry lambda. That lambda passes an entity and
            // then an object array, in that order.
            return default(Func<object, object, bool>);
        }

        /// <summary>
        ///     Сгенерировать правило маппинга, для случая, когда выходной обьект (<typeparamref name="TEntity" />)   ссылается на
        ///     входной обьект <typeparamref name="TListEntity" />  через свойство
        ///     <paramref name="property" />.
        /// </summary>
        /// <typeparam name="TEntity">Тип выходного обьекта, см <see cref="IEntityObject" />.</typeparam>
        /// <typeparam name="TListEntity">Тип входного обьекта.</typeparam>
        /// <param name="obj">Экземпляр входного обьекта (хранит ссылку на выходной обьект).</param>
        /// <param name="property">Путь к свойству, через которое выходной обьект ссылается на входной.</param>
        /// <param name="keyMatching">Выражение поиска подходящего обьекта в множестве ссылок выходных обьектов</param>
        /// <returns>Метод выполнения правила маппинга</returns>
        public static Func<object, object, bool> MultiMap<TEntity, TListEntity>(
            this IEntityObject obj,
            Expression<Func<TListEntity, TEntity>> property,
            Expression<Func<TEntity, TListEntity, bool>> keyMatching)
        {
            // This returns null. It is one of the two-path overloads. The registry must give type
            // arguments explicitly, because the keyMatching argument there is a bare null, and the
            // only lambda has an object parameter, so neither is enough to fix TEntity and
            // TListEntity.
            return default(Func<object, object, bool>);
        }

        /// <summary>
        ///     Сгенерировать правило маппинга, для случая, когда выходной обьект (<typeparamref name="TEntity" /> )  является элементом множества
        ///     <see cref="IEnumerable{TEntity}" />  для входного обьекта <typeparamref name="TListEntity" /> на который ссылается
        ///     свойство <paramref name="property" /> .
        /// </summary>
        /// <typeparam name="TEntity">Тип выходного обьекта, см <see cref="IEntityObject" />.</typeparam>
        /// <typeparam name="TListEntity">Тип входного обьекта.</typeparam>
        /// <param name="obj">Экземпляр входного обьекта (хранит ссылку на множество выходных обьектов).</param>
        /// <param name="property">Путь к свойству, через которое входной обьект ссылается на множество выходных.</param>
        /// <param name="keyMatching">Выражение поиска подходящего обьекта в множестве ссылок выходных обьектов</param>
        /// <returns>Метод выполнения правила маппинга</returns>
        public static Func<object, object, bool> MultiMap<TEntity, TListEntity>(
            this IEntityObject obj,
            Expression<Func<TListEntity, IEnumerable<TEntity>>> property,
            Expression<Func<TEntity, TListEntity, bool>> keyMatching)
        {
            // This returns null. It differs from the previous overload only by the IEnumerable in
            // the property path. With a lambda that returns an object array and explicit object
            // type arguments, resolution picks this overload, which is what the last registry
            // entry relies on.
            return default(Func<object, object, bool>);
        }
    }
}
