using System.Linq.Expressions;

namespace Lannorex.DomainFramework.Domain
{
    /// <summary>
    /// Сервис обработки объектов выражений языка C# при трансформации в выражения SQL
    /// </summary>
    internal interface IFormattingService
    {
        /// <summary>
        /// Обработка объекта выражения языка C# при трансформации в выражения SQL
        /// </summary>      
        object FormatObject(object obj, ExpressionType? parentExpressionType);

        /// <summary>
        /// Создание выражения для обработки объекта выражения языка C#
        /// </summary>      
        Expression CreateFormatDelegate(Expression expression, ExpressionType? parentExpressionType);
    }
}
