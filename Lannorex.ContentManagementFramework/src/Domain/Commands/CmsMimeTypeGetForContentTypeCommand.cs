/*
 * Builds the mime type lookup's cache key from the content type text alone, so two lookups with
 * the same content type text get the same key.
 */
#region

using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.DomainFramework.Domain;

#endregion

namespace Lannorex.ContentManagementFramework.Domain.Commands
{
    /// <summary>
    /// Finds the mime type entries for a content type text.
    /// </summary>
    public abstract class CmsMimeTypeGetForContentTypeCommand
        : BaseEntityParameterCommand<CmsMimeType, CmsMimeTypeGetForContentTypeCommandParameter>
    {
        /// <summary>
        /// A null ContentType formats as empty text, giving "ContentType_".
        /// </summary>
        public override string CacheKey
        {
            // Example: "ContentType_image/jpeg".
            get { return string.Format("ContentType_{0}", CommandParameter.ContentType); }
        }

        public override string CommandName
        {
            get { return "CmsMimeTypeGetForContentTypeCommand"; }
        }
    }
}
