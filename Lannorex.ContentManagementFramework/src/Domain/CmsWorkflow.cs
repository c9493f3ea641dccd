using System;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain
{
    /// <summary>
    /// Объект, представляющий содержимое контрола "Рабочий процесс"
    /// </summary>
    [Serializable]
    [ComVisible(false)]
    public class CmsWorkflow : GuidEntityObject, ITrackingEntityObject
    {
        /// <summary>
        /// Последнее состояние рабочего процесса, либо null.
        /// </summary>
        [ComVisible(false)]
        public virtual CmsWorkflowHistory LatestWorkflowState
        {
            // The latest state is the first history entry flagged IsLatestState. If none is
            // flagged, or the history is null, the result is null. If several are flagged, the one
            // earlier in the sequence wins.
            [ComVisible(false)]
            get { return WorkflowHistory != null ? WorkflowHistory.FirstOrDefault(p => p.IsLatestState) : null; }
        }

        /// <summary>
        /// История изменения рабочего процесса.
        /// </summary>
        [ComVisible(false)]
        public virtual IEnumerable<CmsWorkflowHistory> WorkflowHistory { [ComVisible(false)] get; [ComVisible(false)] set; }

        /// <summary>
        /// Номер цикла.
        /// </summary>
        [ComVisible(false)]
        public int Cycle { [ComVisible(false)] get; [ComVisible(false)] set; }

        /// <summary>
        /// Дедлайн для утверждения.
        /// </summary>
        [ComVisible(false)]
        public DateTime? ApproveDateDeadline { [ComVisible(false)] get; [ComVisible(false)] set; }

        /// <summary>
        /// Дедлайн для рецензирования.
        /// </summary>
        [ComVisible(false)]
        public DateTime? ReviewDateDeadline { [ComVisible(false)] get; [ComVisible(false)] set; }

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
        /// Парамерт ищет репозиторий по составному ключу
        /// Для соблюдения соглашений в репозиториях ParameterName = "Workflow"
        /// </summary>
        [ComVisible(false)]
        public override string TypeParameter
        {
            // The repository is found by this value, which must stay "Workflow" to keep to the
            // repository convention.
            [ComVisible(false)]
            get { return "Workflow"; }
        }
    }
}
