namespace Jalmevia.ExpandableContainers.Ioc {
	/// <summary>
	///     Delegate for methods used by <see cref="IIocContainer" />.
	/// </summary>
	/// <param name="args">Information about the searching.</param>
	public delegate void IocGetterSearcher(ISearchIocGetterArgs args);
}
