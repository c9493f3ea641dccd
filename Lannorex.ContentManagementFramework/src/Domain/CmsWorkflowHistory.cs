using System;
using System.Xml.Serialization;
using System.Web.Script.Serialization;
using System.Runtime.InteropServices;
using Lannorex.DomainFramework.BusinessService;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain
{
    /// <summary>
    /// Сущность управления историей изменений рабочих процессов
    /// </summary>
    [Serializable]
    [ComVisible(false)]
    public class CmsWorkflowHistory : Int32EntityObject, ITrackingEntityObject
    {
        /// <summary>
        /// Рабочий поток, с которым связана история.
        /// </summary>
        private CmsWorkflow _workflow;

        /// <summary>
        /// A public parameterless constructor is kept so that serialisation and the repositories
        /// can create empty instances.
        /// </summary>
        public CmsWorkflowHistory()
        {
        }

        /// <summary>
        /// Пользователь, назначенный на работу с объектом.
        /// </summary>
        [ComVisible(false)]
        public String AssignedUser { [ComVisible(false)] get; [ComVisible(false)] set; }

        /// <summary>
        /// Группа пользователей, назначенных на работу с объектом.
        /// </summary>
        [ComVisible(false)]
        public String AssignedUserGroup { [ComVisible(false)] get; [ComVisible(false)] set; }

        /// <summary>
        /// Идентификатор сущности, которая содержит этот рабочий поток..
        /// </summary>
        [ComVisible(false)]
        public Guid WorkflowId { [ComVisible(false)] get; [ComVisible(false)] set; }

        /// <summary>
        /// Идентификатор группы пользователей, назначенных на работу с объектом.
        /// </summary>
        [ComVisible(false)]
        public Int32? UserGroupId { [ComVisible(false)] get; [ComVisible(false)] set; }

        /// <summary>
        /// Идентификатор пользователя, назначенных на работу с объектом.
        /// </summary>
        [ComVisible(false)]
        public Int32? UserId { [ComVisible(false)] get; [ComVisible(false)] set; }

        /// <summary>
        /// Состояние рабочего потока.
        /// </summary>
        [ComVisible(false)]
        public Int32 WorkflowState { [ComVisible(false)] get; [ComVisible(false)] set; }

        /// <summary>
        /// Данные состояния рабочего потока.
        /// </summary>
        [ComVisible(false)]
        public String WorkflowData { [ComVisible(false)] get; [ComVisible(false)] set; }

        /// <summary>
        /// Тип данных состояния рабочего потока.
        /// </summary>
        [ComVisible(false)]
        public String WorkflowDataType { [ComVisible(false)] get; [ComVisible(false)] set; }

        /// <summary>
        /// Флаг "является последним состоянием".
        /// </summary>
        [ComVisible(false)]
        public Boolean IsLatestState { [ComVisible(false)] get; [ComVisible(false)] set; }

        /// <summary>
        /// Внешний комментарий автора.
        /// </summary>
        [ComVisible(false)]
        public String Notes { [ComVisible(false)] get; [ComVisible(false)] set; }

        /// <summary>
        /// Создавший.
        /// </summary>
        [ComVisible(false)]
        public int CreatedBy { [ComVisible(false)] get; [ComVisible(false)] set; }

        /// <summary>
        /// Дата создания.
        /// </summary>
        [ComVisible(false)]
        public DateTime DateCreated { [ComVisible(false)] get; [ComVisible(false)] set; }

        /// <summary>
        /// Последний изменивший.
        /// </summary>
        [ComVisible(false)]
        public int? LastUpdatedBy { [ComVisible(false)] get; [ComVisible(false)] set; }

        /// <summary>
        /// Дата последнего изменения.
        /// </summary>
        [ComVisible(false)]
        public DateTime? DateLastUpdated { [ComVisible(false)] get; [ComVisible(false)] set; }

        /// <summary>
        /// Рабочий поток, с которым связана история.
        /// </summary>
        [ComVisible(false)]
        [ScriptIgnore]
        [XmlIgnore]
        public CmsWorkflow Workflow
        {
            [ComVisible(false)]
            get
            {
                // The workflow is fetched by WorkflowId on first read and then cached. A cached
                // workflow is not refreshed if WorkflowId is later changed directly.
                if (_workflow == null)
                {
                    var facade = new BusinessServiceFacade<CmsWorkflow, Guid>();
                    if (facade != null)
                    {
                        _workflow = facade.FindOne(WorkflowId);
                    }
                }

                return _workflow;
            }
            [ComVisible(false)]
            set
            {
                // WorkflowId always follows the assigned value, with Guid.Empty standing for null.
                WorkflowId = value != null ? value.Id : Guid.Empty;
                // When a workflow is already cached, it is replaced only if its Id equals the new
                // WorkflowId. Otherwise the cache is cleared, so the next read loads by the new
                // Id.
                if (_workflow != null)
                {
                    // For example, if the cached workflow has Id A and a workflow with Id B is
                    // assigned, the cache becomes null and B is loaded on the next read.
                    _workflow = _workflow.Id == WorkflowId ? value : null;
                }
                else
                {
                    _workflow = value;
                }
            }
        }

        /// <summary>
        /// Парамерт ищет репозиторий по составному ключу
        /// Для соблюдения соглашений в репозиториях ParameterName = "WorkflowHistory"
        /// </summary>
        [ComVisible(false)]
        public override string TypeParameter
        {
            // The repository is found by this value, which must stay "WorkflowHistory" to keep to
            // the repository convention.
            [ComVisible(false)]
            get { return "WorkflowHistory"; }
        }
    }
}
