namespace Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters
{
    using System.Runtime.InteropServices;

    using Lannorex.DomainFramework.Domain;

    /// <summary>
    /// Параметры команды <see cref="CmsSiteAdminMapSelectForUserCommand"/>.
    /// </summary>
    /// <seealso cref="Lannorex.DomainFramework.Domain.IEntityCommandParameter" />
    [ComVisible(false)]
    public class CmsSiteAdminMapSelectForUserCommandParameter : IEntityCommandParameter
    {
        /// <summary>
        /// Gets or sets the user identifier.
        /// </summary>
        /// <value>
        /// The user identifier.
        /// </value>
        [ComVisible(false)]
        public int UserId { get; set; }
    }
}
