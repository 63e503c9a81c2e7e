/*
 * Checks the global IoC container holder and the RegisterSearcher extension overloads. A recording
 * container stores each delegate and priority it is handed. The test can then read back which
 * priority each overload chose, and invoke the stored delegates to see what reaches the searcher.
 * The test searcher implements both searcher interfaces and logs the container it receives, or
 * null for the plain interface.
 */
using System;
using System.Collections.Generic;
using Jalmevia.ExpandableContainers.Ioc;
using Xunit;

namespace Jalmevia.ExpandableContainers.Tests
{
    public class IocTests
    {
        // The part holds no IIocContainer: its callers hand one in, as this recording one does.
        sealed class RecordingIocContainer : IIocContainer
        {
            /// <summary>
            /// Kept in call order, so entry i matches the i-th RegisterSearcher call in the test
            /// below.
            /// </summary>
            public readonly List<KeyValuePair<IocGetterSearcher, decimal>> Searchers = new List<KeyValuePair<IocGetterSearcher, decimal>>();
            public T Get<T>() { throw new NotSupportedException(); }
            public void Register<T>(Func<T> getter) { throw new NotSupportedException(); }
            public void RegisterSearcher(IocGetterSearcher searcher, decimal priority)
            {
                Searchers.Add(new KeyValuePair<IocGetterSearcher, decimal>(searcher, priority));
            }
        }

        sealed class Searcher : IIocGetterSearcher, ICompositeIocGetterSearcher
        {
            public readonly List<IIocContainer> Containers = new List<IIocContainer>();
            /// <summary>
            /// The value 7 appears in the results wherever an overload without a priority argument
            /// is used.
            /// </summary>
            public decimal DefaultPriority { get { return 7; } }
            public void Search(ISearchIocGetterArgs args) { Containers.Add(null); }
            public void Search(IIocContainer container, ISearchIocGetterArgs args) { Containers.Add(container); }
        }

        [Fact]
        public void GlobalIocContainer_Get_throws_when_nothing_is_set_else_returns_Instance()
        {
            // Cleared first because Instance is static and another test may have left a container
            // in it.
            GlobalIocContainer.Instance = null;
            Assert.Throws<InvalidOperationException>(() => GlobalIocContainer.Get());

            var container = new RecordingIocContainer();
            GlobalIocContainer.Instance = container;
            Assert.Same(container, GlobalIocContainer.Get());
            // Reset so the shared static state does not leak into later tests.
            GlobalIocContainer.Instance = null;
        }

        [Fact]
        public void RegisterSearcher_hands_searchers_to_the_callers_container_with_their_priority()
        {
            var container = new RecordingIocContainer();
            var searcher = new Searcher();

            container.RegisterSearcher((IIocGetterSearcher)searcher);
            container.RegisterSearcher((IIocGetterSearcher)searcher, 3);
            container.RegisterSearcher((ICompositeIocGetterSearcher)searcher);
            container.RegisterSearcher((ICompositeIocGetterSearcher)searcher, -2);

            // No-priority calls give 7, while the explicit calls keep 3 and -2, in call order.
            Assert.Equal(new decimal[] { 7, 3, 7, -2 }, container.Searchers.ConvertAll(s => s.Value));
            // Null args are enough here, since the test searcher never reads them.
            foreach (var registered in container.Searchers)
                registered.Key(null);
            // The plain searcher is called as it is; the composite one gets the container it was registered on.
            Assert.Equal(new IIocContainer[] { null, null, container, container }, searcher.Containers);

            Assert.Throws<ArgumentNullException>(() => container.RegisterSearcher((IIocGetterSearcher)null));
            // A null container is rejected even though the searcher itself is valid.
            Assert.Throws<ArgumentNullException>(() => ((IIocContainer)null).RegisterSearcher((ICompositeIocGetterSearcher)searcher, 1));
        }
    }
}
