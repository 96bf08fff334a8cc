/*
 * Returns the StringValueAttribute text on a ProjectViewType member, or an empty string if it has
 * none; ProjectViewTypeClass.FromDescription reverses this lookup.
 */
using EVRALIX;
using EVRALIX.Enums;
using System.Reflection;

namespace EVRALIX.Project.Views
{
	internal static class ProjectViewTypeExtensions
	{
		public static string ToDescription(this ProjectViewType m)
		{
			StringValueAttribute[] attributes = (StringValueAttribute[])m.GetType().GetField(m.ToString()).GetCustomAttributes(typeof(StringValueAttribute), false);
			if (attributes.Length == 0)
			{
				return "";
			}
			return attributes[0].StringValue;
		}
	}
}
