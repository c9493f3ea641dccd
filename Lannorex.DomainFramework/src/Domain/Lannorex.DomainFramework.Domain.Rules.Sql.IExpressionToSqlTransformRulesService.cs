using System.Linq.Expressions;
using System.Reflection;

namespace Lannorex.DomainFramework.Domain
{
    /// <summary>
    /// Сервис трансформации выражений C# в SQL-выражения      
    /// </summary>
    internal interface IExpressionToSqlTransformRulesService
    {
        /// <summary>
        /// Получение шаблона SQL-выражения по выражению языка C#
        /// </summary>       
        TemplateResult GetExpressionTemplate(Expression expression);

        /// <summary>
        /// Получение шаблона SQL-выражения по методу выражения языка C#
        /// </summary>     
        TemplateResult GetMethodTemplate(MethodInfo methodInfo);

        /// <summary>
        /// Получение шаблона SQL-выражения по члену выражения языка C#
        /// </summary>      
        string GetMemberTemplate(MemberInfo memberInfo);

        /// <summary>
        /// Получение сервиса-форматировщика C#-выржений в SQL-выражения
        /// </summary>       
        IFormattingService GetExpressionFormatter(Expression expression);
    }
}
