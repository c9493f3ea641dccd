#region using...

using System.Runtime.InteropServices;
using Lannorex.ContentManagementFramework.Domain;

#endregion

namespace Lannorex.ContentManagementFramework.BizFacade.Services
{
	/// <summary>
	/// Бизнес-сервис истории рабочих процессов; новые записи получают автора и время.
	/// </summary>
	[ComVisible(false)]
	public class CmsWorkflowHistoryService : CmsBusinessService<CmsWorkflowHistory>
	{
	}
}
