namespace Jalmevia.ExpandableContainers.Ioc {
	using System;

	/// <summary>
	///     Class to manage the global IoC container.
	/// </summary>
	public static class GlobalIocContainer {
		/// <summary>
		///     Gets or sets the global IoC container.
		/// </summary>
		public static IIocContainer Instance { get; set; }

		/// <summary>
		///     Gets an instance of the global IoC container.
		/// </summary>
		public static IIocContainer Get() {
			// Instance is read once into a local, so a concurrent set to null cannot slip between
			// the check and the return.
			IIocContainer iocContainer = Instance;
			if(iocContainer == null) {
				// Callers get a clear error instead of a null reference when no global container
				// has been assigned.
				throw new InvalidOperationException("There's no global IoC container.");
			}

			return iocContainer;
		}
	}
}
