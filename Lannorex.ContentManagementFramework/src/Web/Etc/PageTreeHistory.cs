using System.Collections.Generic;
using System.Web;

namespace Lannorex.ContentManagementFramework.Web.Etc
{
	/// <summary>
	/// The pages whose children the current user has opened in the admin page tree, kept in the
	/// session so the tree opens the same way next time.
	/// </summary>
	public class PageTreeHistory
	{
		private const string SessionKey = "CMS:PageTreeHistory";

		private readonly HashSet<int> _openPages = new HashSet<int>();

		/// <summary>
		/// The history of the current session.
		/// </summary>
		public static PageTreeHistory Current
		{
			get
			{
				var session = HttpContext.Current.Session;
				var history = session[SessionKey] as PageTreeHistory;
				if (history == null)
				{
					history = new PageTreeHistory();
					session[SessionKey] = history;
				}
				return history;
			}
		}

		public void Open(int pageId)
		{
			_openPages.Add(pageId);
		}

		/// <summary>
		/// Marks the page closed; with closeAll every page is closed.
		/// </summary>
		public void Close(int pageId, bool closeAll)
		{
			if (closeAll)
			{
				_openPages.Clear();
			}
			else
			{
				_openPages.Remove(pageId);
			}
		}

		public bool IsOpen(int pageId)
		{
			return _openPages.Contains(pageId);
		}
	}
}
