using System;

namespace Lannorex.DomainFramework.DataAccess.ExpressionSlicers
{
    /// <summary>
    /// Фильтр/срез данных
    /// </summary>
    public interface ISlicerService
    {
        /// <summary>
        /// Указание выражения для среза для определенного типа
        /// </summary>
        /// <typeparam name="T">Тип</typeparam>
        /// <param name="slicer">Выражение</param>
        void Add<T>(System.Linq.Expressions.Expression<Func<T, bool>> slicer);

        /// <summary>
        /// Указание функции, возвращающей выражение для среза для определенного типа
        /// </summary>
        /// <typeparam name="T">Тип</typeparam>
        /// <param name="asyncSlicer">Функция, возвращающая выражение фильтра</param>
        void AddDynamic<T>(Func<System.Linq.Expressions.Expression<Func<T, bool>>> asyncSlicer);

        /// <summary>
        /// Возвращает выражение среза для заданного типа
        /// </summary>
        /// <param name="type">Тип</param>
        System.Linq.Expressions.LambdaExpression ResolveForType(Type type);
       
    }
}
