using System;
using System.IO;
using System.Reflection;

internal class ResourceArrays
{
	public static int GetInt(int A_0)
	{
		return ResourceArrays.ArrayStore.Instance.Ints[A_0];
	}

	public static long GetLong(int A_0)
	{
		return ResourceArrays.ArrayStore.Instance.Longs[A_0];
	}

	public static float GetFloat(int A_0)
	{
		return ResourceArrays.ArrayStore.Instance.Floats[A_0];
	}

	public static double GetDouble(int A_0)
	{
		return ResourceArrays.ArrayStore.Instance.Doubles[A_0];
	}

	public static Array LoadArray(byte[] A_0)
	{
		Stream stream = StreamUtil.dg(new MemoryStream(A_0));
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
		// Walking down from Length-1 visits every character once and handles an empty array.
		while (--num >= 0)
		{
			array[num] ^= '\u0096';
		}
		return new string(array);
	}

	public ResourceArrays()
	{
	}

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
			// NameProvider must be assigned before Instance, because the ArrayStore constructor
			// calls it to find the resource.
			NameProvider = new ResourceArrays.ResourceNameProvider(ResourceArrays.GetKeyText);
			Instance = new ResourceArrays.ArrayStore();
		}

		private ArrayStore()
		{
			Stream stream = StreamUtil.dg(Assembly.GetExecutingAssembly().GetManifestResourceStream(ArrayStore.NameProvider()));
			this.Load(stream);
		}

		private void Load(Stream A_0)
		{
			BinaryReader binaryReader = new BinaryReader(A_0);
			// The counts are stored masked. A count that unmasks to zero or less leaves its array
			// null, so the matching Get method then throws instead of returning a value.
			int num = binaryReader.ReadInt32() ^ 1755101013;
			if (num > 0)
			{
				this.Ints = new int[num];
				// Each table is filled from its last index to its first, so the records in the
				// resource are in reverse index order.
				while (--num >= 0)
				{
					this.Ints[num] = binaryReader.ReadInt32() ^ 1223223925;
				}
			}
			num = binaryReader.ReadInt32() ^ 2106714210;
			if (num > 0)
			{
				this.Longs = new long[num];
				while (--num >= 0)
				{
					// The positive int constant widens with zero upper bits, so only the low 32
					// bits of each long are unmasked.
					this.Longs[num] = binaryReader.ReadInt64() ^ 1480076097;
				}
			}
			num = binaryReader.ReadInt32() ^ 1362957429;
			if (num > 0)
			{
				this.Floats = new float[num];
				while (--num >= 0)
				{
					// Float and double values are stored without a mask.
					this.Floats[num] = binaryReader.ReadSingle();
				}
			}
			num = binaryReader.ReadInt32() ^ 1593237576;
			if (num > 0)
			{
				this.Doubles = new double[num];
				while (--num >= 0)
				{
					this.Doubles[num] = binaryReader.ReadDouble();
				}
			}
		}

		internal static Array ReadArray(Stream A_0)
		{
			BinaryReader binaryReader = new BinaryReader(A_0);
			int num = binaryReader.ReadInt32() ^ 1306444574;
			string text = binaryReader.ReadString();
			byte b = binaryReader.ReadByte();
			if (b == 1)
			{
				byte[] array2 = new byte[num];
				binaryReader.Read(array2, 0, num);
				return array2;
			}
			if (b == 2)
			{
				// ReadChars counts decoded characters, not bytes, so multibyte text uses more of
				// the stream than num.
				return binaryReader.ReadChars(num);
			}
			// Type.GetType with true throws if the name stored in the resource does not resolve.
			Array array = Array.CreateInstance(Type.GetType(text, true), num);
			ArrayStore.FillValues(b, array, num, binaryReader);
			return array;
		}

		private static void FillValues(byte A_0, Array A_1, int A_2, BinaryReader A_3)
		{
			for (int index = 0; index < A_2; index++)
			{
				object value;
				switch (A_0)
				{
				case 3:
					value = A_3.ReadBoolean();
					break;
				case 4:
					value = A_3.ReadDouble();
					break;
				case 5:
					value = A_3.ReadInt16();
					break;
				case 6:
					value = A_3.ReadInt32();
					break;
				case 7:
					value = A_3.ReadInt64();
					break;
				case 8:
					value = A_3.ReadSByte();
					break;
				case 9:
					value = A_3.ReadSingle();
					break;
				case 10:
					value = A_3.ReadUInt16();
					break;
				case 11:
					value = A_3.ReadUInt32();
					break;
				case 12:
					value = A_3.ReadUInt64();
					break;
				case 13:
					value = A_3.ReadDecimal();
					break;
				default:
					// Codes 1 and 2 are handled in ReadArray, so any other code not listed here is
					// treated as a corrupt resource.
					throw new InvalidOperationException();
				}
				A_1.SetValue(value, index);
			}
		}
	}

	private delegate string ResourceNameProvider();
}
