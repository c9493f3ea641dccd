/*
 * Tests a Unity-backed service locator installed as the shared DependencyServiceLocator.Current.
 * It checks that a default service answers until a main registration replaces it, and it checks
 * keyed instances, open generic mappings and init actions that run on a type's first request. Test
 * parallelization is off for the assembly, so tests that replace the static Current do not run at
 * the same time.
 */
using Lannorex.DomainFramework.Common.Locator;
using Lannorex.DomainFramework.UnityLocator;
using Unity;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DomainFramework.Tests
{
    public class LocatorTests
    {
        public interface IGreeter { string Greet(); }

        public class Greeter : IGreeter
        {
            private readonly string _text;
            /// <summary>
            /// The parameterless constructor chains to the text "generic", so a Greeter built by
            /// the container without an instance would greet with that.
            /// </summary>
            public Greeter() : this("generic") { }
            public Greeter(string text) { _text = text; }
            public string Greet() { return _text; }
        }

        public interface IRepository<T> { T Item { get; } }

        /// <summary>
        /// Item always returns default(T), so only the closed type of the resolved object is
        /// checked, never its value.
        /// </summary>
        public class StringRepository<T> : IRepository<T> { public T Item { get { return default(T); } } }

        [Fact]
        public void Resolves_registered_default_and_lazily_initialised_services()
        {
            var locator = new UnityServiceLocatorWithLazy(new UnityContainer());
            DependencyServiceLocator.Current = locator;

            // A default service answers until a main registration exists, which then wins.
            DependencyServiceLocator.Current.SetDefaultService<IGreeter>(new Greeter("default"));
            Assert.True(DependencyServiceLocator.Current.IsDefaultServiceRegistered<IGreeter>());
            Assert.False(DependencyServiceLocator.Current.IsRegistered<IGreeter>());
            Assert.Equal("default", DependencyServiceLocator.Current.GetInstance<IGreeter>().Greet());
            DependencyServiceLocator.Current.Register<IGreeter>(new Greeter("main"));
            Assert.Equal("main", DependencyServiceLocator.Current.GetInstance<IGreeter>().Greet());

            // Keyed instances and open generic type mappings.
            DependencyServiceLocator.Current.Register<IGreeter>("polite", new Greeter("hello"));
            Assert.Equal("hello", DependencyServiceLocator.Current.GetInstance<IGreeter>("polite").Greet());
            DependencyServiceLocator.Current.Register(typeof(IRepository<>), typeof(StringRepository<>));
            // The open mapping is closed over int at resolution time, so IRepository<int> resolves
            // to StringRepository<int> without its own registration.
            Assert.IsType<StringRepository<int>>(DependencyServiceLocator.Current.GetInstance<IRepository<int>>());

            // The init action runs once, on the first request of its type.
            var runs = 0;
            // The action registers a Greeter instance itself, so later requests find that
            // registration and do not trigger the action again.
            locator.DefineInitAction<Greeter>(() =>
            {
                runs++;
                locator.Register(new Greeter("lazy"));
            });
            // Defining the action does not run it; only the first GetInstance of Greeter does.
            Assert.Equal(0, runs);
            Assert.Equal("lazy", DependencyServiceLocator.Current.GetInstance<Greeter>().Greet());
            // The non-generic GetInstance(Type) gets the same registered instance, and runs stays
            // at 1.
            Assert.Equal("lazy", ((Greeter)DependencyServiceLocator.Current.GetInstance(typeof(Greeter))).Greet());
            Assert.Equal(1, runs);
        }
    }
}
