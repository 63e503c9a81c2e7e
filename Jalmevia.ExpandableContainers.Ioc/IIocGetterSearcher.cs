namespace Jalmevia.ExpandableContainers.Ioc {
	/// <summary>
	///     Interface to search for getters in <see cref="IIocContainer" />.
	/// </summary>
	public interface IIocGetterSearcher {
		/// <summary>
		///     Gets the default priority to order the searchers.
		/// </summary>
		decimal DefaultPriority { get; }

		/// <summary>
		///     Finds the getter of the requested type.
		/// </summary>
		/// <param name="args">Information about the searching.</param>
		void Search(ISearchIocGetterArgs args);
	}
}
