using EVRALIX.Collections;

namespace EVRALIX.Workbench.PopupMessages
{
	/// <summary>
	/// Defines an object that holds popup messages.
	/// </summary>
	internal interface IMessagingObject
	{
		/// <summary>
		/// Unique integer keys to Listeners distribution IDs.
		/// </summary>
		SortedIntList Messages
		{
			// Getter only, so callers cannot replace the list through this interface.
			get;
		}

	}
}
