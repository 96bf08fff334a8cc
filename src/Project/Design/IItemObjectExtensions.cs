using System.Linq;

namespace EVRALIX.Project.Design
{
	// This contains the extension added to itemObject
	internal static class IItemObjectExtensions
	{
		/// <summary>
		/// Joins names root-first with '→'. An Item under an ItemObject recurses through it; a
		/// top-level Item is prefixed by the last '⊿' segment of its Context. Any other IItemObject
		/// yields an empty string.
		/// </summary>
		public static string BuildQualifiedName(this IItemObject item)
		{
			if (item is Item item1)
			{
				IItemObject itemObject = item1.ParentItemObject;
				// The loop body always returns, so this acts as a single if.
				while (itemObject != null)
				{
					string ancestors = BuildQualifiedName(item1.ParentItemObject);
					if (!string.IsNullOrWhiteSpace(ancestors))
						return $"{ancestors}→{item1.Name}";
					else
						return item1.Name;
				}
				// With no '⊿' in Context, Split returns the whole string as its only segment.
				string urn = item1.Context.Split('⊿').Last();
				if (!string.IsNullOrWhiteSpace(urn))
					return $"{urn}→{item1.Name}";
				else
					return item1.Name;
			}

			if (item is ItemObject itemObject1)
			{
				string ancestors = BuildQualifiedName(itemObject1.ParentItem);
				if (!string.IsNullOrWhiteSpace(ancestors))
					return $"{ancestors}→{itemObject1.Name}";
				else
					return itemObject1.Name;
			}
			return "";
		}

		/// <summary>
		/// Same walk as BuildQualifiedName, but the element's own name is left out.
		/// </summary>
		public static string GetContextPath(this IItemObject item)
		{
			if (item is Item item1)
			{
				IItemObject itemObject = item1.ParentItemObject;
				while (itemObject != null)
				{
					string ancestors = GetContextPath(item1.ParentItemObject);
					if (!string.IsNullOrWhiteSpace(ancestors))
						return $"{ancestors}→{item1.ParentItemObject.Name}";
					else
						return item1.ParentItemObject.Name;
				}
				return item1.Context.Split('⊿').Last();
			}

			if (item is ItemObject itemObject1)
			{
				string ancestors = GetContextPath(itemObject1.ParentItem);
				if (!string.IsNullOrWhiteSpace(ancestors))
					return $"{ancestors}→{itemObject1.ParentItem.Name}";
				else
					return itemObject1.ParentItem.Name;
			}
			return string.Empty;
		}

	}
}
