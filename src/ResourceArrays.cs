/*
 * Reads four numeric arrays (int, long, float, double) from an embedded resource once, on first
 * use of the nested store, and returns single elements from them by index. The resource name is
 * rebuilt at run time by GetResourceName, and the resource stream goes through hm.osy before it is
 * parsed. DeserializeArray separately turns a byte buffer into an Array.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization.Formatters.Binary;

internal class ResourceArrays
{
	private delegate string StringProvider();

	private class ArrayStore
	{
		private static readonly StringProvider ResourceNameProvider;

		internal static readonly ArrayStore Instance;

		internal int[] Int32Values;

		internal long[] Int64Values;

		internal float[] SingleValues;

		internal double[] DoubleValues;

		private ArrayStore()
		{
			Stream stream = hm.osy(Assembly.GetExecutingAssembly().GetManifestResourceStream(ResourceNameProvider.Invoke()));
			Load(stream);
		}

		private void Load(Stream stream)
		{
			int num;
			BinaryReader binaryReader = new BinaryReader(stream);
			// Each section starts with a masked Int32 count. A count of zero or less leaves that
			// array null, so the matching getter then throws NullReferenceException.
			num = binaryReader.ReadInt32() ^ 141299526;
			if (num > 0)
			{
				Int32Values = new int[num];
				// Fills from the last index down. With a count of 3, the first stored value lands
				// at index 2.
				while ((num = num - 1) >= 0)
				{
					Int32Values[num] = binaryReader.ReadInt32() ^ 0x7CCFAFD8;
				}
			}
			num = binaryReader.ReadInt32() ^ 1678437914;
			// The inner loop leaves num at -1, so this outer loop body runs at most once.
			while (num > 0)
			{
				Int64Values = new long[num];
				while ((num = num - 1) >= 0)
				{
					// The int mask widens to a long with zero upper bits, so only the low 32 bits
					// of each value change.
					Int64Values[num] = binaryReader.ReadInt64() ^ 1499655475;
				}
			}
			num = binaryReader.ReadInt32() ^ 2041452190;
			while (num > 0)
			{
				SingleValues = new float[num];
				while ((num = num - 1) >= 0)
				{
					// Float and double values are stored without a mask.
					SingleValues[num] = binaryReader.ReadSingle();
				}
			}
			num = binaryReader.ReadInt32() ^ 1621631371;
			while (num > 0)
			{
				DoubleValues = new double[num];
				while ((num = num - 1) >= 0)
				{
					DoubleValues[num] = binaryReader.ReadDouble();
				}
			}
		}

		internal static Array Deserialize(byte[] data)
		{
			MemoryStream stream = new MemoryStream(data);
			BinaryFormatter binaryFormatter = new BinaryFormatter();
			Stream stream2 = hm.osy(stream);
			try
			{
				return (Array)binaryFormatter.Deserialize(stream2);
			}
			finally
			{
				if (stream2 != null)
				{
					((IDisposable)stream2).Dispose();
				}
			}
		}

		static ArrayStore()
		{
			// The delegate must be set before the instance is built, because the constructor
			// invokes it. Swapping these lines would invoke a null delegate.
			ResourceNameProvider = GetResourceName;
			Instance = new ArrayStore();
		}
	}

	[DebuggerNonUserCode]
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static int GetInt32Element(int index)
	{
		// An index outside the loaded array throws IndexOutOfRangeException.
		return ArrayStore.Instance.Int32Values[index];
	}

	[DebuggerNonUserCode]
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static long GetInt64Element(int index)
	{
		return ArrayStore.Instance.Int64Values[index];
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[DebuggerNonUserCode]
	public static float GetSingleElement(int index)
	{
		return ArrayStore.Instance.SingleValues[index];
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[DebuggerNonUserCode]
	public static double GetDoubleElement(int index)
	{
		return ArrayStore.Instance.DoubleValues[index];
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[DebuggerNonUserCode]
	public static Array DeserializeArray(byte[] data)
	{
		return ArrayStore.Deserialize(data);
	}

	[DebuggerNonUserCode]
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetResourceName()
	{
		char[] obj = "\u0014\u000E6*5".ToCharArray();
		int num = obj.Length;
		while ((num = num - 1) >= 0)
		{
			// Each character is unmasked with 0x5B, back to front. The result is the resource name
			// used by the store constructor.
			obj[num] = (char)(obj[num] ^ 0x5B);
		}
		return new string(obj);
	}
}
