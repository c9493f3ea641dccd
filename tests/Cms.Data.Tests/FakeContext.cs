/*
 * Gives each test a new Unity-backed service locator with an ICmsContext registered on the given
 * site and a user with id 7.
 */
using System;
using System.Collections;
using Lannorex.ContentManagementFramework;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.DomainFramework.Common.Locator;
using Lannorex.DomainFramework.UnityLocator;
using Unity;

namespace Cms.Data.Tests
{
    /// <summary>
    /// A fresh service locator with a request context on the given site, as the web context would
    /// give it.
    /// </summary>
    public class FakeContext : ICmsContext
    {
        public static FakeContext Install(CmsSite site)
        {
            // A new container on each call means registrations from an earlier test do not carry
            // over.
            var locator = new UnityServiceLocatorWithLazy(new UnityContainer());
            // This replaces the global locator, so anything registered before Install is lost.
            DependencyServiceLocator.Current = locator;
            var context = new FakeContext { ContextSite = site, ContextUser = new CmsUser { Id = 7 } };
            locator.Register<ICmsContext>(context);
            return context;
        }

        private readonly Hashtable _items = new Hashtable();

        public CmsUser ContextUser { get; set; }
        public CmsSite ContextSite { get; set; }
        public CmsPage ContextPage { get; set; }
        /// <summary>
        /// Each instance returns the same Hashtable every time.
        /// </summary>
        public IDictionary ContextItems { get { return _items; } }
        public bool IsInAdministrationArea { get; set; }
        public bool UseBuiltInFlow { get; set; }
        /// <summary>
        /// Throws on any call.
        /// </summary>
        public string MapPath(string path) { throw new NotSupportedException(); }
    }
}
