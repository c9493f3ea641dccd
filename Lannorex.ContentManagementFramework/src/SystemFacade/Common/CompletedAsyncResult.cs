/*
 * Wraps a result that is already known, or no result, in an IAsyncResult that is completed within
 * its own constructor. Begin/End style callers can then hand back data computed synchronously. The
 * generic class keeps the data, and its End returns it.
 */
using System;
using System.Runtime.InteropServices;

namespace Lannorex.ContentManagementFramework.SystemFacade.Common
{
    [ComVisible(false)]
    public class CompletedAsyncResult<T> : AsyncResult
    {
        private T _data;

        public CompletedAsyncResult(T data, AsyncCallback callback, Object state) : base(callback, state)
        {
            this._data = data;
            // Completion is marked before the constructor returns, so the object is finished
            // before any caller sees it.
            base.Complete(true);
        }

        [ComVisible(false)]
        public static T End(IAsyncResult result)
        {
            // The base End<T> turns the IAsyncResult back into this type, and the data stored by
            // the constructor is read from it.
            CompletedAsyncResult<T> completedResult = End<CompletedAsyncResult<T>>(result);
            return completedResult._data;
        }
    }
	
	[ComVisible(false)]
    public class CompletedAsyncResult : AsyncResult
    {
        public CompletedAsyncResult(AsyncCallback callback, Object state) : base(callback, state)
        {
            base.Complete(true);
        }

        [ComVisible(false)]
        public static new void End(IAsyncResult result)
        {
            CompletedAsyncResult completedResult = End<CompletedAsyncResult>(result);
        }
    }
}
