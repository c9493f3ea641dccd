/*
 * Message templates for argument checks, with {0} filled by the argument's name:
 * NullReferenceError formatted with "step" reads "Argument step cannot be null."
 */
namespace Lannorex.DomainFramework.Common
{
    /// <summary>
    /// Тексты сообщений проверок аргументов ({0} - имя аргумента).
    /// </summary>
    internal static class Resource
    {
        internal static string NullReferenceError
        {
            get { return "Argument {0} cannot be null."; }
        }

        internal static string CollectionCannotBeEmpty
        {
            get { return "Collection {0} cannot be empty."; }
        }

        internal static string StringCannotBeEmpty
        {
            get { return "String {0} cannot be empty."; }
        }
    }
}
