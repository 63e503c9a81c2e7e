namespace Jalmevia.ExpandableContainers.Ioc {
	using System;

	/// <summary>
	///     Interface to encapsulate all information about a getter search.
	/// </summary>
	public interface ISearchIocGetterArgs {
		/// <summary>
		///     Gets the type of the requested object.
		/// </summary>
		Type RequestedType { get; }

		/// <summary>
		///     Gets a value indicating whether the getter was set or not.
		/// </summary>
		bool IsGetterSet { get; }

		/// <summary>
		///     Gets or sets the getter of the object.
		/// </summary>
		Delegate Getter { get; set; }
	}
}
