namespace Lannorex.DomainFramework.Exceptions
{
    using System;
    using System.Globalization;
    using System.Runtime.Serialization;

    using Lannorex.DomainFramework.Common;
    using Lannorex.DomainFramework.Domain;

    /// <summary>
    /// Exception thrown when specific business process is not supported by entity instance
    /// </summary>
    [Serializable]
    public class BusinessProcessException : NotSupportedException
    {
        /// <summary>
        /// Builds the message "Cannot {action} entity {TypeParameter}". For example, action
        /// "delete" on an entity gives "Cannot delete entity " followed by its TypeParameter.
        /// </summary>
        public BusinessProcessException(IEntityObject entityObject, string action)
            : this(BuildException(entityObject, action))
        {
        }

        public BusinessProcessException(IEntityObject entityObject, string action, Exception innerException)
            : this(BuildException(entityObject, action), innerException)
        {
        }

        public BusinessProcessException()
        {
        }

        public BusinessProcessException(string message)
            : base(message)
        {
        }

        public BusinessProcessException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Serialization constructor
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        protected BusinessProcessException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Builds the exception message.
        /// </summary>
        /// <param name="entityObject">Entity, raised exception.</param>
        /// <param name="action">Action, that cannot be made with entity instance.</param>
        /// <returns>Exception message.</returns>
        private static string BuildException(IEntityObject entityObject, string action)
        {
            // A null entity raises ArgumentNullException while the constructor chain is still
            // running, so no BusinessProcessException is created.
            Guard.ArgumentNotNull(entityObject, "entityObject");
            // Invariant culture keeps the message the same on every locale. A null action formats
            // as an empty string.
            return string.Format(CultureInfo.InvariantCulture, "Cannot {0} entity {1}", action, entityObject.TypeParameter);
        }
    }
}
