/*
 * Registers an in-memory repository, a validation service and ArticleService in a fresh Unity
 * locator. It then drives BusinessServiceFacade<Article, int> through add, find, save and remove
 * while recording the service's events. All three registrations come before the first facade call.
 * A slicer added once for the class hides every IDeletableEntity whose IsDeleted is set from the
 * facade's finds.
 */
using System.Collections.Generic;
using System.Linq;
using Lannorex.DomainFramework.BusinessService;
using Lannorex.DomainFramework.Common.Exceptions;
using Lannorex.DomainFramework.Common.Locator;
using Lannorex.DomainFramework.DataAccess;
using Lannorex.DomainFramework.DataAccess.ExpressionSlicers;
using Lannorex.DomainFramework.DataAccess.InMemoryDatabase;
using Lannorex.DomainFramework.Domain;
using Lannorex.DomainFramework.UnityLocator;
using Lannorex.DomainFramework.ValidationService;
using Unity;
using Xunit;

namespace DomainFramework.Tests
{
    public class BusinessServiceTests
    {
        /// <summary>
        /// IDeletableEntity is the type the slicer below filters on.
        /// </summary>
        public class Article : Int32EntityObject, IDeletableEntity
        {
            public string Title { get; set; }
            public bool IsDeleted { get; set; }
        }

        public class ArticleService : BaseBusinessService<Article, int>
        {
        }

        /// <summary>
        /// Rejects articles without a title, except when they are removed.
        /// </summary>
        public class ArticleValidation : IEntityValidationService<Article>
        {
            public ValidationResult Validate(Article entityObject, ValidationActionType actionType)
            {
                // Delete actions always pass. Add and update fail on a null or empty Title; for
                // example, Title "" on Add gives IsValid false and "Title is required".
                return actionType != ValidationActionType.Delete && string.IsNullOrEmpty(entityObject.Title)
                    ? new ValidationResult { IsValid = false, ValidationMessage = "Title is required" }
                    : new ValidationResult();
            }

            /// <summary>
            /// Does nothing, so no further validator is chained after this one.
            /// </summary>
            public void SetSuccessor(IEntityValidationService<Article> validator)
            {
            }
        }

        /// <summary>
        /// Runs once for the type, but the slicer goes into the process-wide
        /// SlicerServiceFacade.Current and stays there.
        /// </summary>
        static BusinessServiceTests()
        {
            // Entities with IsDeleted true drop out of the facade's finds, as "hidden" below
            // shows.
            SlicerServiceFacade.Current.Add<IDeletableEntity>(p => !p.IsDeleted);
        }

        [Fact]
        public void Adds_finds_saves_and_removes_entities_with_events_and_validation()
        {
            var locator = new UnityServiceLocatorWithLazy(new UnityContainer());
            DependencyServiceLocator.Current = locator;
            locator.Register<IEntityDataRepository<Article, int>>(InMemoryDataRepositoryConfiguration<Article, int>.CreateRepository());
            locator.Register<IEntityValidationService<Article>>(new ArticleValidation());
            var service = new ArticleService();
            locator.Register<IEntityBusinessService<Article, int>>(service);
            var events = new List<string>();
            // Setting Cancel for "vetoed" stops that add without an exception. Its entry in the
            // list is "creating vetoed" with no "created".
            service.Creating += (s, e) => { events.Add("creating " + e.Entity.Title); e.Cancel = e.Entity.Title == "vetoed"; };
            service.Created += (s, e) => events.Add("created " + e.Entity.Id);
            service.Updated += (s, e) => events.Add("updated " + e.Entity.Id);
            service.Deleted += (s, e) => events.Add("deleted " + e.Id);
            var facade = new BusinessServiceFacade<Article, int>();

            facade.Add(new Article { Title = "first" });
            facade.Add(new Article { Title = "second" });
            // Vetoed: nothing is stored and no id is used up.
            facade.Add(new Article { Title = "vetoed" });
            // Creating still fires and logs "creating ", and then validation throws.
            Assert.Throws<ValidationException>(() => facade.Add(new Article { Title = "" }));
            // Stored with Id 3, as "created 3" shows, but the slicer hides it from every find
            // below.
            facade.Add(new Article { Title = "hidden", IsDeleted = true });

            // The order of FindAll is not relied on, so the titles are sorted first.
            Assert.Equal(new[] { "first", "second" }, facade.FindAll().Select(p => p.Title).OrderBy(p => p).ToArray());
            var second = facade.FindOne(p => p.Title == "second");
            // Only "first" was stored before it, so "second" gets Id 2.
            Assert.Equal(2, second.Id);
            Assert.Equal("first", facade.FindOne(1).Title);

            second.Title = "second, edited";
            // Saving an existing entity raises Updated, not Created.
            facade.Save(second);
            Assert.Equal("second, edited", facade.FindOne(2).Title);
            Assert.Single(facade.Find(p => p.Title.StartsWith("second")));

            facade.Remove(1);
            Assert.Null(facade.FindOne(1));
            Assert.Equal(new[] { 2 }, facade.FindAll().Select(p => p.Id).ToArray());

            // Ten events in call order. The vetoed add and the failed add each leave only a
            // "creating" entry, and the hidden article is created like any other.
            Assert.Equal(
                new[] { "creating first", "created 1", "creating second", "created 2", "creating vetoed", "creating ", "creating hidden", "created 3", "updated 2", "deleted 1" },
                events.ToArray());

            // A removal is validated as a removal: an article whose title was cleared may go.
            var last = facade.FindOne(2);
            // An empty title would fail an update, but Remove validates with the Delete action
            // type, which always passes.
            last.Title = "";
            facade.Remove(last);
            Assert.Empty(facade.FindAll());
        }
    }
}
