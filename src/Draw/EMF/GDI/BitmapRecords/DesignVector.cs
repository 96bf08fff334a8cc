/*
 * Reads a design vector: a signature, an axis count, then Int32 axis values, and records a byte
 * size for the structure.
 */
using System.Collections.Generic;

namespace EVRALIX.Draw.EMF.GDI.BitmapRecords
{
	internal class DesignVector
	{
		public int Size
		{
			get;
			set;
		}

		public uint Signature
		{
			get;
			set;
		}

		public int[] Axis
		{
			get;
			set;
		}

		public DesignVector(EMFReader a)
		{
			Signature = a.ReadUInt32();
			uint axisCount = a.ReadUInt32();
			List<int> axis = new List<int>();
			// The loop's start and step come from preset table values, so the number of Int32
			// values read depends on them as well as on axisCount.
			for (uint i = (uint)ResourceArrays.GetInt32Element(1); i < axisCount; i += (uint)ResourceArrays.GetInt32Element(0))
			{
				axis.Add(a.ReadInt32());
			}
			Axis = axis.ToArray();
			// Size is a fixed header amount plus axisCount times a per-axis amount, using the
			// declared count rather than the number of values read.
			Size = ResourceArrays.GetInt32Element(25) + (int)axisCount * ResourceArrays.GetInt32Element(20);
		}
	}
}
