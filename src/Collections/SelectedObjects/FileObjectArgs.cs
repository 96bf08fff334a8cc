using System;

namespace EVRALIX.Collections.SelectedObjects
{
	//
	// Summary:
	//     Event data carrying a file object.
	public class FileObjectArgs : EventArgs
	{
		/// <summary>
		/// Never reassigned after construction, so handlers all see the same file the event was
		/// raised with.
		/// </summary>
		private FileObject _item;

		//
		// Summary:
		//     Gets the item.
		public FileObject Item => _item;

		//
		// Summary:
		//     Initializes the event data
		//
		// Parameters:
		//   item:
		//     the file object.
		public FileObjectArgs(FileObject item)
		{
			// Stored as given; a null item is not rejected here.
			_item = item;
		}
	}
}
