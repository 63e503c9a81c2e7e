namespace Jalmevia.ExpandableContainers.Ioc {
	/// <summary>
	///     Interface for objects that keep the IIocContainer as reference to look for objects.
	/// </summary>
	public interface ICompositeIocGetterSearcher {
		/// <summary>
		///     Gets the default priority to order the searchers.
		/// </summary>
		decimal DefaultPriority { get; }

		/// <summary>
		///     Searches the specified type by getter.
		/// </summary>
		/// <param name="container">Container that must be used to find inner dependences.</param>
		/// <param name="args">Information about the searching.</param>
		void Search(IIocContainer container, ISearchIocGetterArgs args);
	}
}
