/*
 * Names the host-name site lookup and keys it on the host name alone.
 */
using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain.Commands
{
	/// <summary>
	/// Selects the site reached under a host name.
	/// </summary>
	public abstract class CmsSiteSelectForHostnameCommand : BaseEntityParameterCommand<CmsSite, CmsSiteSelectForHostnameCommandParameter>
	{
		public override string CacheKey
		{
			// The key carries no site scope; a null host name gives "Hostname_", and "intranet"
			// gives "Hostname_intranet".
			get { return string.Format("Hostname_{0}", CommandParameter.Hostname); }
		}

		public override string CommandName
		{
			get { return "CmsSiteSelectForHostnameCommand"; }
		}
	}
}
