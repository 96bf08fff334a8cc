/*
 * Maps a description back to a ProjectViewType by comparing the text with
 * ProjectViewTypeExtensions.ToDescription for each enum value, and returns
 * ProjectViewType.Undefined when none is equal.
 */
using EVRALIX;
using EVRALIX.Project;
using System;
using System.Collections;
using System.Collections.Generic;

namespace EVRALIX.Project.Views
{
	class ProjectViewTypeClass
	{
		public static ProjectViewType FromDescription(string ordinal)
		{
			IEnumerator enumerator = Enum.GetValues(typeof(ProjectViewType)).GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					// Enum.GetValues yields members sorted by value, so if two members share a
					// description, the one with the lower value is returned.
					ProjectViewType projectViewType = (ProjectViewType)enumerator.Current;
					if ((ProjectViewTypeExtensions.ToDescription(projectViewType) == ordinal ? 0 : 1) == 0)
					{
						return projectViewType;
					}
				}
			}
			finally
			{
				IDisposable disposable = enumerator as IDisposable;
				int nothingToDispose;
				if (disposable != null)
				{
					nothingToDispose = 0;
				}
				else
				{
					nothingToDispose = 1;
				}
				if (nothingToDispose == 0)
				{
					disposable.Dispose();
				}
			}
			return ProjectViewType.Undefined;
		}
	}
}
