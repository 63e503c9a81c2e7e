using System.IO;
using System.Text;
using Jalmevia.Extensions;

namespace Jalmevia.ExpandableContainers.BinarySerialization
{
	/// <summary>
	/// Extension methods that read and write the pieces of the binary format on a <see cref="Stream"/>.
	/// </summary>
	public static class BinaryStreamExtensions
	{
		/// <summary>
		/// Reads one byte.
		/// </summary>
		/// <param name="stream">The stream to read.</param>
		/// <returns>The byte read.</returns>
		/// <exception cref="EndOfStreamException">The stream has ended.</exception>
		public static byte ReadByteOrThrow(this Stream stream)
		{
			var value=stream.ReadByte();
			if (value==-1)
				throw new EndOfStreamException();
			return (byte)value;
		}

		/// <summary>
		/// Writes a 32-bit integer taken as unsigned, 7 bits a byte, the lowest first, with the high
		/// bit set on every byte but the last.
		/// </summary>
		/// <param name="stream">The stream to write.</param>
		/// <param name="value">The value to write.</param>
		public static void WriteCompressedInt32(this Stream stream, int value)
		{
			_WriteCompressed(stream, (uint)value);
		}

		/// <summary>
		/// Reads a 32-bit integer written by <see cref="WriteCompressedInt32"/>.
		/// </summary>
		/// <param name="stream">The stream to read.</param>
		/// <returns>The value read.</returns>
		public static int ReadCompressedInt32(this Stream stream)
		{
			return (int)_ReadCompressed(stream);
		}

		/// <summary>
		/// Writes a 64-bit integer taken as unsigned, 7 bits a byte, the lowest first, with the high
		/// bit set on every byte but the last.
		/// </summary>
		/// <param name="stream">The stream to write.</param>
		/// <param name="value">The value to write.</param>
		public static void WriteCompressedInt64(this Stream stream, long value)
		{
			_WriteCompressed(stream, (ulong)value);
		}

		/// <summary>
		/// Reads a 64-bit integer written by <see cref="WriteCompressedInt64"/>.
		/// </summary>
		/// <param name="stream">The stream to read.</param>
		/// <returns>The value read.</returns>
		public static long ReadCompressedInt64(this Stream stream)
		{
			return (long)_ReadCompressed(stream);
		}

		static void _WriteCompressed(Stream stream, ulong value)
		{
			while (value>=0x80)
			{
				stream.WriteByte((byte)(value|0x80));
				value>>=7;
			}
			stream.WriteByte((byte)value);
		}

		static ulong _ReadCompressed(Stream stream)
		{
			ulong result=0;
			var shift=0;
			while (true)
			{
				var b=stream.ReadByteOrThrow();
				result|=(ulong)(b&0x7F)<<shift;
				if (b<0x80)
					return result;
				shift+=7;
			}
		}

		/// <summary>
		/// Writes a nullable string in UTF-8: its length in bytes plus one (zero for null), then the bytes.
		/// </summary>
		/// <param name="stream">The stream to write.</param>
		/// <param name="value">The string to write, or null.</param>
		public static void WriteString(this Stream stream, string value)
		{
			if (value==null)
			{
				stream.WriteCompressedInt32(0);
				return;
			}
			var bytes=Encoding.UTF8.GetBytes(value);
			stream.WriteCompressedInt32(bytes.Length+1);
			stream.Write(bytes);
		}

		/// <summary>
		/// Reads a nullable string written by <see cref="WriteString"/>.
		/// </summary>
		/// <param name="stream">The stream to read.</param>
		/// <returns>The string read, or null.</returns>
		public static string ReadString(this Stream stream)
		{
			var length=stream.ReadCompressedInt32();
			if (length==0)
				return null;
			var bytes=new byte[length-1];
			stream.FullRead(bytes);
			return Encoding.UTF8.GetString(bytes, 0, bytes.Length);
		}
	}
}
