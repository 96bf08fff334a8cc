using System;

namespace EVRALIX.Utility
{
	/// <summary>Which part of a dotted version (major.minor.build.revision) is counted up.</summary>
	public enum IncrementMode { AssemblyFileRevision }

	public static class VersionStrings
	{
		/// <summary>"1.0.0.3" gives "1.0.0.4"; missing parts count as 0.</summary>
		public static string Increment(this string version, IncrementMode mode)
		{
			string[] parts = version.Split('.');
			int[] numbers = new int[Math.Max(4, parts.Length)];
			for (int i = 0; i < parts.Length; i++)
			{
				int.TryParse(parts[i], out numbers[i]);
			}

			numbers[3]++;
			return string.Join(".", numbers);
		}
	}
}
