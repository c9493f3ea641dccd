/*
 * Maps public page ids to strategy types and hands out an initialized strategy for a page. The map
 * is filled once from configuration in the static constructor and can be extended at runtime
 * through RegisterForPage. GetStrategy prefers a mapped type, then a strategy registered with the
 * service locator, then the default strategy, and always calls Init before returning it.
 */
using System;
using System.Collections.Concurrent;
using System.Configuration;
using System.Runtime.InteropServices;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Web.Etc.PagePresent.Configuration;
using Lannorex.DomainFramework.Common.Locator;

namespace Lannorex.ContentManagementFramework.Web.Etc.PagePresent
{
    /// <summary>
    /// Factory for <see cref="IPagePresentStrategy"/>
    /// </summary>
    [ComVisible(false)]
    public static class PagePresentStrategyFactory
    {
        /// <summary>
        /// Mapping between public page id's and strategies
        /// </summary>
        private static readonly ConcurrentDictionary<int, Type> Strategies;

        /// <summary>
        /// Static ctor. Creates strategies dictionary
        /// </summary>
        static PagePresentStrategyFactory()
        {
            Strategies = new ConcurrentDictionary<int, Type>();

            // When no presenter configuration exists, the map stays empty until RegisterForPage
            // adds entries.
            var config = CmsPagePresenterConfigurationManager.PagePresenters;

            if (config != null)
            {
                foreach (CmsPagePresenterElement p in config.Presenters)
                {
                    // With throwOnError set, an unresolvable type name fails inside the static
                    // constructor, so the whole factory becomes unusable with a
                    // TypeInitializationException.
                    var strategyType = Type.GetType(p.Type, true);
                    if (!typeof (IPagePresentStrategy).IsAssignableFrom(strategyType))
                    {
                        throw new ConfigurationErrorsException("Type of Page Presenter with publicPageId=" +
                                                               p.PageId +
                                                               " does not implement IPagePresentStrategy");
                    }

                    // For a duplicate PageId the first configured entry wins and later ones are
                    // silently dropped.
                    Strategies.TryAdd(p.PageId, strategyType);
                }
            }
        }

        /// <summary>
        /// Get strategy for a page
        /// </summary>
        /// <param name="page"></param>
        /// <returns></returns>
        [ComVisible(false)]
        public static IPagePresentStrategy GetStrategy(CmsPage page)
        {
            IPagePresentStrategy result;
            if (Strategies.ContainsKey(page.PublicPageId))
            {
                // The mapped type needs a public parameterless constructor, since Activator
                // creates it without arguments.
                result = Activator.CreateInstance(Strategies[page.PublicPageId]) as IPagePresentStrategy;
                if (result == null)
                {
                    throw new NotSupportedException();
                }
            }
            else
            {
                result = DependencyServiceLocator.Current.IsRegistered<IPagePresentStrategy>()
                    ? DependencyServiceLocator.Current.GetInstance<IPagePresentStrategy>()
                    : new DefaultPagePresentStrategy();
            }

            // Init must come before any getter, because the default strategy's getters all read
            // the page stored by Init.
            result.Init(page);
            return result;
        }

        /// <summary>
        /// Register strategy for page
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="publicPageId"></param>
        [ComVisible(false)]
        public static void RegisterForPage<T>(int publicPageId) where T : IPagePresentStrategy
        {
            // If the id is already mapped, for example from configuration, this registration is
            // ignored without any signal.
            Strategies.TryAdd(publicPageId, typeof (T));
        }
    }
}
