using Microsoft.Practices.Unity.InterceptionExtension;
using Unity = Microsoft.Practices.Unity;

namespace Lannorex.DomainFramework.Common.Logging
{
    /// <summary>
    ///     Атрибут, указывающий, что метод должен быть залогирован в виде информационного сообщения в трейс.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Method)]
    public sealed class LogAttribute : HandlerAttribute
    {
        /// <summary>
        ///     Формат сообщения.
        /// </summary>
        public string MessageFormat { get;  set;}

        /// <summary>
        ///     Создает обработчик для данного атрибута для данного контейнера.
        /// </summary>
        public override ICallHandler CreateHandler(Unity.IUnityContainer container)
        {
            // Each handler gets this attribute's MessageFormat at creation; the container argument
            // goes unused, so every container builds the same handler from the same format.
            return new LogHandler(MessageFormat);
        }
    }
}
