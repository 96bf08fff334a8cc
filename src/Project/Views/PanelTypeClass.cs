/*
 * Maps text back to a PanelType by scanning every enum value for the first one whose string value
 * from PanelTypeExtensions.GetStringValue equals the text exactly, and returns PanelType.Unknown
 * when none matches.
 */
using EVRALIX;
using EVRALIX.Project;
using System;
using System.Collections;
using System.Collections.Generic;

namespace EVRALIX.Project.Views
{
	class PanelTypeClass
	{
		public static PanelType FromDescription(string ordinal)
		{
			IEnumerator enumerator = Enum.GetValues(typeof(PanelType)).GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					PanelType panelType = (PanelType)enumerator.Current;
					if ((PanelTypeExtensions.GetStringValue(panelType) == ordinal ? 0 : 1) == 0)
					{
						return panelType;
					}
				}
			}
			finally
			{
				// Disposes the enumerator only if it implements IDisposable, whether the loop
				// returns early or runs to its end.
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
			return PanelType.Unknown;
		}
	}
}
