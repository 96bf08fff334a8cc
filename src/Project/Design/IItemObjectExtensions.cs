/*
 * Builds "→"-joined paths by recursing up parent links until an Item without a parent, whose
 * Context's last '⊿'-separated segment becomes the root. BuildQualifiedName ends with the item's
 * own name; GetContextPath stops at the parent.
 */
using System.Linq;

namespace EVRALIX.Project.Design
{
	// This contains the extension added to itemObject
	internal static class IItemObjectExtensions
	{
		public static string BuildQualifiedName(this IItemObject item)
		{
			if (item is Item designItem)
			{
				IItemObject parentObject = designItem.ParentItemObject;
				while (parentObject != null)
				{
					// The loop body returns on its first pass, so it works as an if; blank
					// ancestors leave only the name.
					string ancestors = BuildQualifiedName(designItem.ParentItemObject);
					if (!string.IsNullOrWhiteSpace(ancestors))
						return $"{ancestors}→{designItem.Name}";
					else
						return designItem.Name;
				}
				string urn = designItem.Context.Split('⊿').Last();
				if (!string.IsNullOrWhiteSpace(urn))
					return $"{urn}→{designItem.Name}";
				else
					return designItem.Name;
			}

			if (item is ItemObject itemObject)
			{
				string ancestors = BuildQualifiedName(itemObject.ParentItem);
				if (!string.IsNullOrWhiteSpace(ancestors))
					return $"{ancestors}→{itemObject.Name}";
				else
					return itemObject.Name;
			}
			// Any other type yields empty, which the recursive callers treat as no prefix.
			return "";
		}

		public static string GetContextPath(this IItemObject item)
		{
			if (item is Item designItem)
			{
				IItemObject parentObject = designItem.ParentItemObject;
				while (parentObject != null)
				{
					string ancestors = GetContextPath(designItem.ParentItemObject);
					if (!string.IsNullOrWhiteSpace(ancestors))
						return $"{ancestors}→{designItem.ParentItemObject.Name}";
					else
						return designItem.ParentItemObject.Name;
				}
				// Example: Item B under parentless Item A with Context "x⊿y" gives "y→A" here and
				// "y→A→B" from BuildQualifiedName.
				return designItem.Context.Split('⊿').Last();
			}

			if (item is ItemObject itemObject)
			{
				string ancestors = GetContextPath(itemObject.ParentItem);
				if (!string.IsNullOrWhiteSpace(ancestors))
					return $"{ancestors}→{itemObject.ParentItem.Name}";
				else
					return itemObject.ParentItem.Name;
			}
			return string.Empty;
		}

	}
}
