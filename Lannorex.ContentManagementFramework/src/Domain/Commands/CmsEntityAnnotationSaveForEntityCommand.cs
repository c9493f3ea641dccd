using System;
using System.Runtime.InteropServices;
using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain.Commands
{
    /// <summary>
    /// Команда для создания новой или обновления аннотации сущности.
    /// </summary>
    [ComVisible(false)]
    public abstract class CmsEntityAnnotationSaveForEntityCommand : BaseEntityParameterCommand<CmsEntityAnnotation, CmsEntityAnnotationSaveForEntityCommandParameter>
    {
        /// <summary>
        /// Публичный уникальный ключ/имя сущности внутри домена.
        /// </summary>
        [ComVisible(false)]
        public override String CommandName
        {
            // The command's name within the domain must stay unique.
            [ComVisible(false)]
            get { return "CmsEntityAnnotationSaveForEntityCommand"; }
        }

        /// <summary>
        /// Ключ для кеширования параметров
        /// </summary>
        [ComVisible(false)]
        public override string CacheKey
        {
            // The key matches the one built by the annotation get command for the same entity and
            // type parameter, so both refer to the same cache entry.
            [ComVisible(false)]
            get { return String.Format("Entity_{0};EntityTypeParameter_{1}", CommandParameter.EntityId, CommandParameter.EntityTypeParameter); }
        }
    }
}
