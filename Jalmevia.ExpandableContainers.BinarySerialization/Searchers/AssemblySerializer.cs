using System;
using System.IO;
using System.Reflection;

namespace Jalmevia.ExpandableContainers.BinarySerialization.Searchers
{
	/// <summary>
	/// This item serializer provides serialization of Assembly items.
	/// It is used by the AssemblySerializerSearcher to create definitive classes.
	/// It uses Assembly.Load.
	/// </summary>
	internal sealed class AssemblySerializer<T>:
	BinaryItemSerializer<T>
	where
		T:Assembly
	{
		/// <summary>
		/// The constructor is private, so each T has only its Instance.
		/// </summary>
		private AssemblySerializer()
		{}

		/// <summary>
		/// Serialize the given assembly.
		/// </summary>
		/// <param name="serializer">The serializador being used.</param>
		/// <param name="assembly">The value being serialized</param>
		public override void
		Serialize(
			IBinarySerializer serializer,
			T assembly)
		{
			// Only the display name is written, not the assembly itself. The reader must be able
			// to load an assembly by that name.
			var name=assembly.FullName;
			serializer.Stream.WriteString(name);
		}

		/// <summary>
		/// Deserialize any assembly using the runtime loader.
		/// </summary>
		/// <param name="deserializer">The serializador being used.</param>
		/// <returns>The desrialized assembly.</returns>
		public override T
		Deserialize(IBinarySerializer deserializer)
		{
			T ret;
			var name=deserializer.Stream.ReadString();
			try
			{
				var an=new AssemblyName(name);
				ret=(T)Assembly.Load(an);
			}
			catch
			{
				// When loading by the full name fails, the name is cut just before ",
				// PublicKeyToken=" and loaded again. For example, "A, Culture=neutral,
				// PublicKeyToken=t" becomes "A, Culture=neutral".
				var x=name.IndexOf(", PublicKeyToken=");
				// If there is no token part to strip, the original load exception is rethrown.
				if (x<=0)
					throw;
				name=name.Substring(0, x);
				var an=new AssemblyName(name);
				ret=(T) Assembly.Load(an);
			}
			return ret;
		}
		
		/// <summary>
		/// This type is asignable from System.Reflection.Assembly.
		/// </summary>
		public override Type AsType {get {return typeof (Assembly);}}

		/// <summary>
		/// "Instance" is the only instance of this serializer that should be create or used.
		/// </summary>
		public static readonly AssemblySerializer<T> Instance=new AssemblySerializer<T>();
	}
}
