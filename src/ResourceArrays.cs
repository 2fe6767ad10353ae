/*
 * Serves numeric constants and rebuilds arrays from encoded bytes. On first use, ArrayStore's
 * static constructor reads a manifest resource, named by GetKeyText, into four typed tables that
 * GetInt, GetLong, GetFloat and GetDouble index into. LoadArray instead wraps the caller's bytes,
 * passes them through StreamUtil.dg and reads one array whose element type comes from a type code
 * in the stream.
 */
using System;
using System.IO;
using System.Reflection;

internal class ResourceArrays
{
	public static int GetInt(int index)
	{
		// An index out of range throws, and a table whose stored count was zero or less stays
		// null, so any lookup into it throws NullReferenceException.
		return ResourceArrays.ArrayStore.Instance.Ints[index];
	}

	public static long GetLong(int index)
	{
		return ResourceArrays.ArrayStore.Instance.Longs[index];
	}

	public static float GetFloat(int index)
	{
		return ResourceArrays.ArrayStore.Instance.Floats[index];
	}

	public static double GetDouble(int index)
	{
		return ResourceArrays.ArrayStore.Instance.Doubles[index];
	}

	public static Array LoadArray(byte[] data)
	{
		Stream stream = StreamUtil.dg(new MemoryStream(data));
		Array array;
		try
		{
			array = ResourceArrays.ArrayStore.ReadArray(stream);
		}
		finally
		{
			if (stream != null)
			{
				stream.Dispose();
			}
		}
		return array;
	}

	public static string GetKeyText()
	{
		char[] array = "äóÏÛ".ToCharArray();
		int num = array.Length;
		// Every character is XORed with 0x96, last to first, to form the resource name ArrayStore
		// opens.
		while (--num >= 0)
		{
			array[num] ^= '\u0096';
		}
		return new string(array);
	}

	public ResourceArrays()
	{
	}

	/// <summary>
	/// Only the four listed codes map to their own values; any other input gives -1.
	/// </summary>
	internal static int MapState(int v)
	{
		int result;
		switch (v)
		{
		case 86:
			result = -15;
			break;
		case 87:
			result = -7;
			break;
		case 90:
			result = -3;
			break;
		case 94:
			result = -2;
			break;
		default:
			result = -1;
			break;
		}
		return result;
	}

	private sealed class ArrayStore
	{
		private static readonly ResourceArrays.ResourceNameProvider NameProvider;

		public static readonly ResourceArrays.ArrayStore Instance;

		internal int[] Ints;

		internal long[] Longs;

		internal float[] Floats;

		internal double[] Doubles;

		static ArrayStore()
		{
			// NameProvider is assigned before Instance because the ArrayStore constructor calls
			// it.
			NameProvider = new ResourceArrays.ResourceNameProvider(ResourceArrays.GetKeyText);
			Instance = new ResourceArrays.ArrayStore();
		}

		private ArrayStore()
		{
			Stream stream = StreamUtil.dg(Assembly.GetExecutingAssembly().GetManifestResourceStream(ArrayStore.NameProvider()));
			this.Load(stream);
		}

		private void Load(Stream stream)
		{
			BinaryReader binaryReader = new BinaryReader(stream);
			// Each table is a count XORed with its own key, then that many values filled from the
			// last index down; ints and longs are XORed too, floats and doubles are raw. Example:
			// a count word of 1755101013 ^ 3 gives 3, filling Ints[2], Ints[1], Ints[0].
			int count = binaryReader.ReadInt32() ^ 1755101013;
			if (count > 0)
			{
				this.Ints = new int[count];
				while (--count >= 0)
				{
					this.Ints[count] = binaryReader.ReadInt32() ^ 1223223925;
				}
			}
			count = binaryReader.ReadInt32() ^ 2106714210;
			if (count > 0)
			{
				this.Longs = new long[count];
				while (--count >= 0)
				{
					// The key is a positive int widened to long, so only the low 32 bits of each
					// value change.
					this.Longs[count] = binaryReader.ReadInt64() ^ 1480076097;
				}
			}
			count = binaryReader.ReadInt32() ^ 1362957429;
			if (count > 0)
			{
				this.Floats = new float[count];
				while (--count >= 0)
				{
					this.Floats[count] = binaryReader.ReadSingle();
				}
			}
			count = binaryReader.ReadInt32() ^ 1593237576;
			if (count > 0)
			{
				this.Doubles = new double[count];
				while (--count >= 0)
				{
					this.Doubles[count] = binaryReader.ReadDouble();
				}
			}
		}

		internal static Array ReadArray(Stream stream)
		{
			BinaryReader binaryReader = new BinaryReader(stream);
			// Layout is an XOR-keyed count, a length-prefixed type name and a type code; codes 1
			// and 2 return byte or char arrays without resolving the name.
			int count = binaryReader.ReadInt32() ^ 1306444574;
			string typeName = binaryReader.ReadString();
			byte typeCode = binaryReader.ReadByte();
			if (typeCode == 1)
			{
				byte[] bytes = new byte[count];
				binaryReader.Read(bytes, 0, count);
				return bytes;
			}
			if (typeCode == 2)
			{
				// ReadChars counts decoded characters, not bytes, so multibyte text uses more of
				// the stream than count.
				return binaryReader.ReadChars(count);
			}
			// With throwOnError true, an unresolvable type name throws instead of returning null.
			Array array = Array.CreateInstance(Type.GetType(typeName, true), count);
			ArrayStore.FillValues(typeCode, array, count, binaryReader);
			return array;
		}

		private static void FillValues(byte typeCode, Array array, int count, BinaryReader binaryReader)
		{
			// With a count of zero the loop never runs, so an unknown type code goes unnoticed;
			// otherwise SetValue needs the element type to accept the boxed value.
			for (int index = 0; index < count; index++)
			{
				object value;
				switch (typeCode)
				{
				case 3:
					value = binaryReader.ReadBoolean();
					break;
				case 4:
					value = binaryReader.ReadDouble();
					break;
				case 5:
					value = binaryReader.ReadInt16();
					break;
				case 6:
					value = binaryReader.ReadInt32();
					break;
				case 7:
					value = binaryReader.ReadInt64();
					break;
				case 8:
					value = binaryReader.ReadSByte();
					break;
				case 9:
					value = binaryReader.ReadSingle();
					break;
				case 10:
					value = binaryReader.ReadUInt16();
					break;
				case 11:
					value = binaryReader.ReadUInt32();
					break;
				case 12:
					value = binaryReader.ReadUInt64();
					break;
				case 13:
					value = binaryReader.ReadDecimal();
					break;
				default:
					throw new InvalidOperationException();
				}
				array.SetValue(value, index);
			}
		}
	}

	private delegate string ResourceNameProvider();
}
