/*
 * Chain of finders for .mo translation folders. GetPath asks the subclass's GetConcrete first.
 * When that gives null or empty, it passes the name down the successor chain.
 */
using System.Runtime.InteropServices;

namespace Lannorex.ContentManagementFramework.SystemFacade.Globalization
{
    [ComVisible(false)]
    public abstract class MoFileFinderWithSuccessor : IMoFilesFinder
    {
        private IMoFilesFinder _successor;

        [ComVisible(false)]
        public string GetPath(string name)
        {
            var result = GetConcrete(name);

            if (string.IsNullOrEmpty(result) && _successor != null)
            {
                result = _successor.GetPath(name);
            }

            return result;
        }

        [ComVisible(false)]
        public void SetSuccessor(IMoFilesFinder successor)
        {
            // A new finder is always appended at the tail of the chain, so finders are asked in
            // the order they were added.
            if (_successor == null)
            {
                _successor = successor;
            }
            else
            {
                _successor.SetSuccessor(successor);
            }
        }

        protected abstract string GetConcrete(string name);
    }
}
