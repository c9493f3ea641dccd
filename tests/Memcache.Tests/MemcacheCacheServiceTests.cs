/*
 * Runs BusinessServiceFacade over a counting in-list repository and a memcached-backed entity
 * cache, all registered in a fresh locator. Finds are served from the cache after the first read,
 * a save replaces the cached entity, a remove drops it, and adding a note invalidates the cached
 * list for the type. Rows are changed directly behind the service to tell cache hits from
 * repository reads. The memcached server keeps entries across runs, so the cache is cleared first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lannorex.DomainFramework.BusinessService;
using Lannorex.DomainFramework.CacheService;
using Lannorex.DomainFramework.Common.Locator;
using Lannorex.DomainFramework.DataAccess;
using Lannorex.DomainFramework.DataAccess.InMemoryDatabase;
using Lannorex.DomainFramework.Domain;
using Lannorex.DomainFramework.MemcacheProvider;
using Lannorex.DomainFramework.UnityLocator;
using Unity;
using Xunit;

namespace Memcache.Tests
{
    /// <summary>
    /// Needs memcached on 127.0.0.1:11211 (the client's default address).
    /// </summary>
    public class MemcacheCacheServiceTests
    {
        [Serializable]
        public class Note : Int32EntityObject
        {
            public string Text { get; set; }
        }

        /// <summary>
        /// Notes in a list, with reads counted; unlike the in-memory repository it leaves caching on.
        /// </summary>
        private class NoteRepository : BaseEntityDataRepository<Note, int, Note>
        {
            /// <summary>
            /// The backing store. The test edits it directly to make changes the service and cache
            /// do not see.
            /// </summary>
            public readonly List<Note> Rows = new List<Note>();
            /// <summary>
            /// Counts AsQueryable calls. An unchanged value across a find shows that the result
            /// came from the cache.
            /// </summary>
            public int Reads;

            public NoteRepository() { Mapper = new InMemoryDataRepositoryMapper<Note, int>(); }
            /// <summary>
            /// The next Id is the highest existing Id plus one. On an empty list DefaultIfEmpty
            /// yields 0, so the first note gets 1 and the second gets 2.
            /// </summary>
            protected override void AddToRepository(Note note) { note.Id = Rows.Select(p => p.Id).DefaultIfEmpty().Max() + 1; Rows.Add(note); }
            protected override void SaveToRepository(Note note) { Rows[Rows.IndexOf(note)] = note; }
            protected override void DeleteFromRepository(Note note) { Rows.Remove(note); }
            /// <summary>
            /// Removes every row with the given Id, not just the first.
            /// </summary>
            protected override void DeleteFromRepository(int id) { Rows.RemoveAll(p => p.Id == id); }
            /// <summary>
            /// Every query the base repository makes goes through here and is counted as one read.
            /// </summary>
            protected override IQueryable<Note> AsQueryable() { Reads++; return Rows.AsQueryable(); }
        }

        [Fact]
        public void Business_service_keeps_entities_in_memcached()
        {
            var locator = new UnityServiceLocatorWithLazy(new UnityContainer());
            DependencyServiceLocator.Current = locator;
            var repository = new NoteRepository();
            locator.Register<IEntityDataRepository<Note, int>>(repository);
            locator.Register<IUnitOfWorkFactory<Note>>(new StubUnitOfWorkFactory<Note>());
            var cache = new MemcacheCacheService<Note, int>();
            locator.Register<IEntityCacheService<Note, int>>(cache);
            // Entries left on the server by an earlier run would otherwise answer FindOne(1) or
            // FindAll.
            cache.ClearCache();
            var service = new BusinessServiceFacade<Note, int>();
            service.Add(new Note { Text = "first" });
            service.Add(new Note { Text = "second" });

            // Found once, then served from the cache: a change behind the service is not seen.
            Assert.Equal("first", service.FindOne(1).Text);
            // The row is changed without going through the service, so the cached copy of note 1
            // keeps "first".
            repository.Rows[0].Text = "changed behind";
            var reads = repository.Reads;
            var note = service.FindOne(1);
            Assert.Equal("first", note.Text);
            // Reads is unchanged, which proves that the second FindOne never queried the
            // repository.
            Assert.Equal(reads, repository.Reads);

            // Saving replaces the cached copy.
            note.Text = "saved";
            service.Save(note);
            Assert.Equal("saved", service.FindOne(1).Text);

            // Removing drops it.
            service.Remove(note);
            // After Remove, neither the cache nor the list has note 1, so FindOne returns null.
            Assert.Null(service.FindOne(1));

            // The cached list depends on the type: adding a note clears that dependency.
            Assert.Equal(new[] { "second" }, service.FindAll().Select(p => p.Text).ToArray());
            // Rows[0] is now note 2, "second", because note 1 was removed. The FindAll below still
            // returns the cached list.
            repository.Rows[0].Text = "second, changed behind";
            Assert.Equal(new[] { "second" }, service.FindAll().Select(p => p.Text).ToArray());
            service.Add(new Note { Text = "third" });
            // The Add cleared the type's cached list, so FindAll queries again: it sees the edited
            // note 2 and the new note 3 (Id 2 + 1).
            Assert.Equal(new[] { "second, changed behind", "third" }, service.FindAll().Select(p => p.Text).ToArray());

            // Releases the memcached client held by the cache service.
            cache.Dispose();
        }
    }
}
