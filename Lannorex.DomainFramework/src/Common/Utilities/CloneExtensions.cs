using System.Reflection;

namespace Lannorex.DomainFramework.Common.Utilities
{
    /// <summary>
    /// Копирование объектов.
    /// </summary>
    public static class CloneExtensions
    {
        private static readonly MethodInfo memberwiseClone =
            typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>
        /// Поверхностная копия объекта: поля копируются, объекты по ссылкам остаются общими.
        /// </summary>
        public static T FastClone<T>(this T source) where T : class
        {
            Guard.ArgumentNotNull(source, "source");
            return (T)memberwiseClone.Invoke(source, null);
        }
    }
}
