namespace Lannorex.DomainFramework.ValidationService
{
    /// <summary>
    /// Результат проверки сущности.
    /// </summary>
    public class ValidationResult
    {
        public ValidationResult()
        {
            IsValid = true;
        }

        /// <summary>
        /// Сущность прошла проверку.
        /// </summary>
        public bool IsValid { get; set; }

        /// <summary>
        /// Сообщение о нарушении (для непрошедшей проверки).
        /// </summary>
        public string ValidationMessage { get; set; }
    }
}
