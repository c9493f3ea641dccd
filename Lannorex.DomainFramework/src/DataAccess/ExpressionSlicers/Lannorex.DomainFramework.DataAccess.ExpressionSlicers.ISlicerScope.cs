using System;

namespace Lannorex.DomainFramework.DataAccess.ExpressionSlicers
{
    /// <summary>
    /// Контроль/<see cref="ISlicerService"/> слоя доступа к данным
    /// </summary>
    public interface ISlicerScope
    {
        /// <summary>
        /// Возвращает текущий срез для указанной сущности
        /// </summary>
        /// <param name="type">Тип сущности</param>
        /// <returns>Выражения среза</returns>
        System.Linq.Expressions.LambdaExpression GetCurrentSlicer(Type type);

    }
}
