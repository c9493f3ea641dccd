using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain.Commands
{
	/// <summary>
	/// Revisions of an entity type that are in an active (not finished) workflow; the type name goes into the key and the command name.
	/// </summary>
	public abstract class CmsEntityGetActiveRevisionsCommand<TEntity> : BaseEntityParameterCommand<TEntity, CmsEntityWorkflowRevisionsCommandParameter>
		where TEntity : class, IEntityObject
	{
		private readonly string _typeParameter = typeof(TEntity).Name;

		public override string CacheKey
		{
			get { return string.Format("SiteGroup_{0};Site_{1};EntityTypeParameter_{2}", CommandParameter.SiteGroupId.GetValueOrDefault(), CommandParameter.SiteId.GetValueOrDefault(), _typeParameter); }
		}

		public override string CommandName
		{
			get { return string.Format("Cms{0}GetActiveRevisionsCommand", _typeParameter); }
		}
	}
}
