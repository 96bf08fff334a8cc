using System;

namespace EVRALIX
{
	public static class EVRALIXUtilities
	{
		/// <summary>Ends an object's Dispose: its finalizer need not run.</summary>
		public static void ObjectDisposeHelper(object disposed)
		{
			GC.SuppressFinalize(disposed);
		}
	}
}
