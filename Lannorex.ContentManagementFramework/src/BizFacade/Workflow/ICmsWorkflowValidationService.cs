using System;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.SystemFacade.Workflow;
using Lannorex.DomainFramework.ValidationService;

namespace Lannorex.ContentManagementFramework.BizFacade.Workflow
{
    /// <summary>
    /// Checks whether a workflow transition may be made for an entity; registered per entity type,
    /// optional.
    /// </summary>
    public interface ICmsWorkflowValidationService<TEntity, TKey>
        where TEntity : class, IWorkflowEntityObject<TKey>
        where TKey : IComparable<TKey>, IEquatable<TKey>
    {
        ValidationResult Validate(TEntity entity, CmsWorkflowStateTransition transition);
    }
}
