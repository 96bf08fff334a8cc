/*
 * Uses reflection to read the GridTitle attribute on a SelectedObjectType enum member, returning
 * its Title, or an empty string if the member has none.
 */
using EVRALIX.Enums;

namespace EVRALIX.Collections.SelectedObjects
{
	internal static class SelectedObjectTypeExtensions
	{
		public static string GetGridTitle(this SelectedObjectType e)
		{
			GridTitleAttribute[] attributes = (GridTitleAttribute[])e.GetType().GetField(e.ToString()).GetCustomAttributes(typeof(GridTitleAttribute), false);
			if (attributes.Length == 0)
			{
				return "";
			}
			return attributes[0].Title;
		}
	}
}
