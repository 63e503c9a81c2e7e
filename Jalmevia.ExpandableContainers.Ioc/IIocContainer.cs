namespace Jalmevia.ExpandableContainers.Ioc {
	using System;

	/// <summary>
	///     Interface for objects that resolves Ioc dependences.
	/// </summary>
	public interface IIocContainer {
		/// <summary>
		///     Gets an object of the requested type.
		/// </summary>
		T Get<T>();

		/// <summary>
		///     Registers a specified getter.
		/// </summary>
		/// <typeparam name="T">Type the getter returns.</typeparam>
		/// <param name="getter">Getter that returns the Ioc dependence.</param>
		void Register<T>(Func<T> getter);

		/// <summary>
		///     Registers a <see cref="IocGetterSearcher" /> with the specified ordering priority.
		/// </summary>
		/// <param name="searcher">Searcher to be registered.</param>
		/// <param name="priority">Priority to be ordered.</param>
		void RegisterSearcher(IocGetterSearcher searcher, decimal priority);
	}
}
