/*
 * Abstract command over CmsEntityMetaFieldLink entities, with a cache key built from a single
 * entity type.
 */
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain.Commands {
public abstract class CmsEntityMetaFieldLinkForTypeCommand : BaseEntityCommand<CmsEntityMetaFieldLink>
{
    /// <summary>
    /// EntityType "Page" gives the key "Type_Page"; a null EntityType gives "Type_".
    /// </summary>
    public override string CacheKey => string.Format("Type_{0}", EntityType);

    public override string CommandName => "CmsEntityMetaFieldLinkForTypeCommand";

    public string EntityType { get; set; }
}
}
