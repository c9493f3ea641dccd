using System;
using System.Runtime.InteropServices;

namespace Lannorex.ContentManagementFramework.BizFacade.Managers
{
	/// <summary>
	/// Ошибка при загрузке структуры дерева сайта
	/// </summary>
    [ComVisible(false)]
    public class CmsSiteImportException: Exception
	{
		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="CmsSiteImportException"/>.
		/// </summary>
		/// <param name="message">Текст ошибки.</param>
        public CmsSiteImportException(string message)
            : base(message)
		{ }

	    /// <summary>
		/// Инициализирует новый экземпляр класса <see cref="CmsSiteImportException"/>.
		/// </summary>
		/// <param name="message">Текст ошибки.</param>
        /// <param name="innerException">Вложенное исключение</param>
        public CmsSiteImportException(string message, Exception innerException)
            : base(message, innerException)
		{ }
	}
}
