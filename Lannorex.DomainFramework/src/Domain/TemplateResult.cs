namespace Lannorex.DomainFramework.Domain
{
    /// <summary>
    /// Шаблон SQL-выражения и сервис форматирования его частей.
    /// </summary>
    internal class TemplateResult
    {
        /// <summary>
        /// Шаблон с метками {left}, {right}, {operand}, {value}, {object}, {parameters[i]}.
        /// </summary>
        public string Template { get; set; }

        /// <summary>
        /// Форматировщик подставляемых значений (может отсутствовать).
        /// </summary>
        public IFormattingService FormattingService { get; set; }
    }
}
