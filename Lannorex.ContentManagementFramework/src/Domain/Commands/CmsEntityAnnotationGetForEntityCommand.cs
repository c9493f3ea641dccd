/*
 * Abstract command that fetches the annotation of one entity. It supplies the command name and a
 * cache key from the entity Id and type parameter.
 */
using System;
using System.Runtime.InteropServices;
using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain.Commands
{
    /// <summary>
    /// Команда для получения аннотации сущности.
    /// </summary>
    [ComVisible(false)]
    public abstract class CmsEntityAnnotationGetForEntityCommand : BaseEntityParameterCommand<CmsEntityAnnotation, CmsEntityAnnotationGetForEntityCommandParameter>
    {
        /// <summary>
        /// Публичный уникальный ключ/имя сущности внутри домена.
        /// </summary>
        [ComVisible(false)]
        public override String CommandName
        {
            [ComVisible(false)]
            get { return "CmsEntityAnnotationGetForEntityCommand"; }
        }

        /// <summary>
        /// Ключ для кеширования параметров
        /// </summary>
        [ComVisible(false)]
        public override string CacheKey
        {
            // Both parts go into the key, so the same EntityId under two type parameters gives two
            // separate cache entries. For example, 7 and "Page" give
            // "Entity_7;EntityTypeParameter_Page".
            [ComVisible(false)]
            get { return string.Format("Entity_{0};EntityTypeParameter_{1}", CommandParameter.EntityId, CommandParameter.EntityTypeParameter); }
        }
    }
}
