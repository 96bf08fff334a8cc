/*
 * Collects the diagnostic views that contain any object referenced by an overlay's associations,
 * and records the overlay's page. The constructor keeps the overlay only while it calls
 * PopulateAlternateViews and clears it afterward. A null diagnostic leaves the list empty.
 */
using EVRALIX;
using EVRALIX.Collections;
using EVRALIX.Project;
using EVRALIX.Project.Design;
using EVRALIX.Project.Overlays;
using EVRALIX.Workbench;
using System.Collections.Generic;

namespace EVRALIX.Project.Views
{
	internal class ViewListReference
	{
		private Overlay overlay;

		public List<ViewDetails> AlternateViews
		{
			get;
			private set;
		}

		public int Page
		{
			get;
			private set;
		}

		public ViewListReference(Overlay overlay, WorkbenchDiagnostic test)
		{
			AlternateViews = new List<ViewDetails>();
			Page = overlay.Page;
			this.overlay = overlay;
			PopulateAlternateViews(test);
			this.overlay = null;
		}

		public void PopulateAlternateViews(WorkbenchDiagnostic test)
		{
			List<ViewDetails> alternateViews = AlternateViews;
			alternateViews.Clear();
			if (test == null)
			{
				return;
			}
			// A view is added at most once: the first matching reference breaks out of both inner
			// loops and moves on to the next view.
			foreach (ViewDetails viewDetails in test.AllViews)
			{
				bool found = false;
				foreach (Association association in overlay.Associations)
				{
					foreach (ItemReference itemReference in association.References)
					{
						if (viewDetails.ContainsObject(itemReference.ReferenceObject))
						{
							AlternateViews.Add(viewDetails);
							found = true;
							break;
						}
					}
					if (found)
					{
						break;
					}
				}
			}
		}
	}
}
