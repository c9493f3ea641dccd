using System;
using System.Runtime.InteropServices;
using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain.Commands
{
    /// <summary>
    /// Базовая команда для составления списка ревизий/версий объекта с признаком "Текущая версия".
    /// </summary>
    /// <typeparam name="TEntity">Тип объекта</typeparam>
    [ComVisible(false)]
    public abstract class CmsEntityGetAllRevisionsCommand<TEntity> : BaseEntityParameterCommand<TEntity, CmsEntityWorkflowRevisionsCommandParameter>
        where TEntity : class, IEntityObject
    {
        /// <summary>
        /// Тип объекта
        /// </summary>
        private readonly String _typeParameter = typeof (TEntity).Name;

        /// <summary>
        /// Публичный уникальный ключ/имя сущности внутри домена.
        /// </summary>
        [ComVisible(false)]
        public override string CommandName
        {
            // The name is built from the entity type. For example, TEntity CmsPage gives
            // "CmsCmsPageGetAllRevisionsCommand".
            [ComVisible(false)]
            get { return string.Format("Cms{0}GetAllRevisionsCommand", _typeParameter); }
        }

        /// <summary>
        /// Ключ для кеширования параметров
        /// </summary>
        [ComVisible(false)]
        public override string CacheKey
        {
            // The type parameter is the class name of TEntity, so revisions of different entity
            // types with the same id use separate keys. A null site or site group becomes 0.
            [ComVisible(false)]
            get { return string.Format("SiteGroup_{0};Site_{1};EntityId_{2};EntityTypeParameter_{3}", CommandParameter.SiteGroupId.GetValueOrDefault(0), CommandParameter.SiteId.GetValueOrDefault(0), CommandParameter.Id, _typeParameter); }
        }
    }
}
