using EVRALIX;
using EVRALIX.Enums;
using System.Reflection;

namespace EVRALIX.Project.Views
{
	internal static class ProjectViewTypeExtensions
	{
		/// <summary>
		/// Gives the first string value attribute of the member, or an empty string when it has
		/// none.
		/// </summary>
		public static string ToDescription(this ProjectViewType m)
		{
			StringValueAttribute[] array = (StringValueAttribute[])m.GetType().GetField(m.ToString()).GetCustomAttributes(typeof(StringValueAttribute), false);
			if (array.Length == 0)
			{
				return "";
			}
			return array[0].StringValue;
		}
	}
}
