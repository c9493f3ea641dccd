namespace Lannorex.DomainFramework.ValidationService
{
    /// <summary>
    /// Тип действия над объектом
    /// </summary>
    public enum ValidationActionType
    {
        /// <summary>
        /// Создание 
        /// </summary>
        Create, 

        /// <summary>
        /// Изменение 
        /// </summary>
        Update, 

        /// <summary>
        /// Удаление 
        /// </summary>
        Delete 
    }
}
