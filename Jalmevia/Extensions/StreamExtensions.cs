using System.IO;

namespace Jalmevia.Extensions
{
	/// <summary>
	/// Extension methods for <see cref="Stream"/>.
	/// </summary>
	public static class StreamExtensions
	{
		/// <summary>
		/// Writes the whole array.
		/// </summary>
		/// <param name="stream">The stream to write.</param>
		/// <param name="bytes">The bytes to write.</param>
		public static void Write(this Stream stream, byte[] bytes)
		{
			stream.Write(bytes, 0, bytes.Length);
		}

		/// <summary>
		/// Fills the whole buffer, reading as many times as needed.
		/// </summary>
		/// <param name="stream">The stream to read.</param>
		/// <param name="buffer">The buffer to fill.</param>
		/// <exception cref="EndOfStreamException">The stream ends before the buffer is full.</exception>
		public static void FullRead(this Stream stream, byte[] buffer)
		{
			var offset=0;
			while (offset<buffer.Length)
			{
				var read=stream.Read(buffer, offset, buffer.Length-offset);
				if (read<=0)
					throw new EndOfStreamException();
				offset+=read;
			}
		}

		/// <summary>
		/// Writes the items packed eight to a byte, the first item in the lowest bit. The length is
		/// not written.
		/// </summary>
		/// <param name="stream">The stream to write.</param>
		/// <param name="items">The items to write.</param>
		public static void WriteBooleanArray(this Stream stream, bool[] items)
		{
			var bytes=new byte[(items.Length+7)/8];
			for (int i=0;i<items.Length;i++)
				if (items[i])
					bytes[i/8]|=(byte)(1<<(i%8));
			stream.Write(bytes);
		}

		/// <summary>
		/// Fills the given array with items read in the packing of <see cref="WriteBooleanArray"/>.
		/// </summary>
		/// <param name="stream">The stream to read.</param>
		/// <param name="items">The array to fill.</param>
		/// <exception cref="EndOfStreamException">The stream ends before the array is full.</exception>
		public static void ReadBooleanArray(this Stream stream, bool[] items)
		{
			var bytes=new byte[(items.Length+7)/8];
			stream.FullRead(bytes);
			for (int i=0;i<items.Length;i++)
				items[i]=(bytes[i/8]&(1<<(i%8)))!=0;
		}
	}
}
