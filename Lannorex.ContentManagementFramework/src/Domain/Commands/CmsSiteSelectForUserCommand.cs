/*
 * Abstract command for selecting sites for a user, keyed only by the user id.
 */
#region

using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.DomainFramework.Domain;

#endregion

namespace Lannorex.ContentManagementFramework.Domain.Commands
{
    public abstract class CmsSiteSelectForUserCommand
        : BaseEntityParameterCommand<CmsSite, CmsSiteSelectForUserCommandParameter>
    {
        #region Overrides of ObjectCommandBase

        public override string CacheKey
        {
            // The key holds nothing but the user id, so the same user always maps to the same key.
            get { return string.Format("UserId_{0}", CommandParameter.UserId); }
        }

        public override string CommandName
        {
            get { return "CmsSiteSelectForUser"; }
        }

        #endregion
    }
}
