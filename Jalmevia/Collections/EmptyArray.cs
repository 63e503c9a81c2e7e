namespace Jalmevia.Collections
{
	/// <summary>
	/// Holds one shared empty array of a type.
	/// </summary>
	/// <typeparam name="T">The type of the array items.</typeparam>
	public static class EmptyArray<T>
	{
		/// <summary>
		/// The shared empty array.
		/// </summary>
		public static readonly T[] Instance=new T[0];
	}
}
