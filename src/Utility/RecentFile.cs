using System.IO;

namespace EVRALIX.Utility
{
	/// <summary>
	/// One entry of a recent-files list: the path as stored, whether it still exists, and the text
	/// a menu shows for it.
	/// </summary>
	public class RecentFile
	{
		private const int MaxMenuLength = 60;

		public RecentFile(string path)
		{
			this.Path = path ?? string.Empty;
		}

		public string Path { get; private set; }

		public bool Exists => this.Path.Trim().Length > 0 && File.Exists(this.Path);

		/// <summary>Long paths keep their root and file name with "..." between.</summary>
		public string FormattedPath
		{
			get
			{
				if (this.Path.Length <= MaxMenuLength)
				{
					return this.Path;
				}

				string root = System.IO.Path.GetPathRoot(this.Path);
				return root + "..." + System.IO.Path.DirectorySeparatorChar + System.IO.Path.GetFileName(this.Path);
			}
		}
	}
}
