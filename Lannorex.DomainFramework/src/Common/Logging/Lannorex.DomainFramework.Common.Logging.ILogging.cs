using System;

namespace Lannorex.DomainFramework.Common.Logging
{
    /// <summary>
    /// Сервис логирования
    /// </summary>
    public interface ILogging
    {
        /// <summary>
        /// Добавляет сообщение в категории подписчикам
        /// </summary>
        /// <param name="category">Категория</param>
        /// <param name="message">Сообщение</param>
        void Log(string category, string message);
        
        /// <summary>
        /// Добавляет сообщение об ошибке в лог
        /// </summary>
        /// <param name="message">Основное сообщение об ошибке</param>
        /// <param name="ex">Искключение возникшее во время ошибки</param>
        /// <returns>Полное сообщени об ошибке с подробностями</returns>
        string LogError(string message, Exception ex);

        /// <summary>
        /// Добавляет сообщение об ошибке в лог
        /// </summary>
        /// <param name="message">Основное сообщение об ошибке</param>
        /// <param name="errorDetails">Детализация сообщения об ошибке</param>
        /// <returns>Полное сообщени об ошибке с подробностями</returns>
        string LogError(string message, string errorDetails);
    }
}
