using System;
using System.Runtime.InteropServices;
using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain.Commands
{
    /// <summary>
    /// Команда доменной модели выборки рабочего процесса
    /// </summary>
    /// <typeparam name="TEntity">Тип объекта</typeparam>
    [ComVisible(false)]
    public abstract class CmsEntityGetAllWorkflowNotesCommand<TEntity> : BaseEntityParameterCommand<CmsWorkflow, CmsEntityGetAllWorkflowNotesCommandParameter>
        where TEntity : class, IEntityObject
    {
        /// <summary>
        /// Тип объекта
        /// </summary>
        private readonly String _typeParameter = typeof(TEntity).Name;

        /// <summary>
        /// Публичный уникальный ключ/имя сущности внутри домена.
        /// </summary>
        [ComVisible(false)]
        public override string CommandName
        {
            // The name is built from the entity type, so each TEntity gets its own command name.
            [ComVisible(false)]
            get { return string.Format("Cms{0}GetAllWorkflowNotesCommand", _typeParameter); }
        }

        /// <summary>
        /// Ключ для кеширования параметров
        /// </summary>
        [ComVisible(false)]
        public override string CacheKey
        {
            // The key has the same layout as the revisions command's key. Only the command itself
            // tells the two apart.
            [ComVisible(false)]
            get { return string.Format("SiteGroup_{0};Site_{1};EntityId_{2};EntityTypeParameter_{3}", CommandParameter.SiteGroupId.GetValueOrDefault(0), CommandParameter.SiteId.GetValueOrDefault(0), CommandParameter.Id, _typeParameter); }
        }
    }
}
