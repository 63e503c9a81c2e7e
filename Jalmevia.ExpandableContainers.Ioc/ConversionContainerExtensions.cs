namespace Jalmevia.ExpandableContainers.Ioc {
	using System;

	/// <summary>
	///     Class that extends IIocContainer.
	/// </summary>
	public static class ConversionContainerExtensions {
		/// <summary>
		///     Registers a IIocGetterSearcher.
		/// </summary>
		/// <param name="container">Container to register the searcher.</param>
		/// <param name="searcher">Searcher to be registered.</param>
		public static void RegisterSearcher(this IIocContainer container, IIocGetterSearcher searcher) {
			// Both checks run before anything is registered, so a null argument leaves the
			// container unchanged.
			if(container == null) {
				throw new ArgumentNullException("container");
			}

			if(searcher == null) {
				throw new ArgumentNullException("searcher");
			}

			// Only the Search method is registered, so the container never sees the searcher
			// object itself; the priority is read once here, and a later change to DefaultPriority
			// has no effect.
			container.RegisterSearcher(searcher.Search, searcher.DefaultPriority);
		}

		/// <summary>
		///     Registers a IIocGetterSearcher with the specified priority.
		/// </summary>
		/// <param name="container">Container to register the searcher.</param>
		/// <param name="searcher">Searcher to be registered.</param>
		/// <param name="defaultPriority">Priority to be ordered.</param>
		public static void RegisterSearcher(this IIocContainer container, IIocGetterSearcher searcher, decimal defaultPriority) {
			if(container == null) {
				throw new ArgumentNullException("container");
			}

			if(searcher == null) {
				throw new ArgumentNullException("searcher");
			}

			// The given priority replaces DefaultPriority, which is never read on this path.
			container.RegisterSearcher(searcher.Search, defaultPriority);
		}

		/// <summary>
		///     Registers a ICompositeIocGetterSearcher.
		/// </summary>
		/// <param name="container">Container to register the searcher.</param>
		/// <param name="searcher">Searcher to be registered.</param>
		public static void RegisterSearcher(this IIocContainer container, ICompositeIocGetterSearcher searcher) {
			if(container == null) {
				throw new ArgumentNullException("container");
			}

			if(searcher == null) {
				throw new ArgumentNullException("searcher");
			}

			// The lambda captures this container, so the searcher always resolves its inner
			// dependencies through the container it was registered with, even when other
			// containers exist.
			IocGetterSearcher searcherDelegate = args => searcher.Search(container, args);

			container.RegisterSearcher(searcherDelegate, searcher.DefaultPriority);
		}

		/// <summary>
		///     Registers a ICompositeIocGetterSearcher.
		/// </summary>
		/// <param name="container">Container to register the searcher.</param>
		/// <param name="searcher">Searcher to be registered.</param>
		/// <param name="defaultPriority">Priority to be ordered.</param>
		public static void RegisterSearcher(this IIocContainer container, ICompositeIocGetterSearcher searcher, decimal defaultPriority) {
			if(container == null) {
				throw new ArgumentNullException("container");
			}

			if(searcher == null) {
				throw new ArgumentNullException("searcher");
			}

			IocGetterSearcher searcherDelegate = args => searcher.Search(container, args);

			container.RegisterSearcher(searcherDelegate, defaultPriority);
		}
	}
}
