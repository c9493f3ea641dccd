using System;

namespace Lannorex.DomainFramework.Common.Exceptions
{
    /// <summary>
    /// Сущность не прошла проверку; сообщение - текст нарушения.
    /// </summary>
    [Serializable]
    public class ValidationException : Exception
    {
        public ValidationException(string message)
            : base(message)
        {
        }
    }
}
