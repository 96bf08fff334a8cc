/*
 * Switches the hierarchy's object, back-annotation and net appearances between display states by
 * rewriting their foreground colors, object statuses and net view types. ResetColors and
 * ResetStatuses restore default session colors and the design net view. ApplyColorLabels grays out
 * symbols whose color matches a label that is not set to never show status. AddStatusesForParents
 * passes each appearance tied to an item to every status message. Each method rewrites the shared
 * lists in place, so the last call decides what is shown.
 */
using System.Collections.Generic;
using System.Drawing;

using EVRALIX.Project.Design;
using EVRALIX.Project.Design.nets;
using EVRALIX.Draw;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Layout;
using EVRALIX.Project.Overlays;
using EVRALIX.Project.Types;
using EVRALIX.Project.Views;

namespace EVRALIX.Project.Design
{
	public partial class HierData
	{
		public void ResetColors()
		{
			foreach (var ap in Appearances)
			{
				ap.ForegroundColor = DefaultColors.Session;
				ap.ObjectStatus = ObjectStatus.NotModified;
			}

			foreach (var ap in BackAnnoAppearances)
				ap.ForegroundColor = DefaultColors.AnnoObjectSession;

			foreach (var app in NetAppearances)
				app.ViewType = NetViewType.Design;
		}

		public void ApplyColorLabels()
		{
			foreach (var ap in Appearances)
			{
				ColorLabel cl;
				if (ap.ParentObject is IoObject io)
				{
					cl = Design.ColorLabels.IO_Labels.Find(l => l.Color.Compare(ap.Symbol.Color));
				}
				else
				{
					cl = Design.ColorLabels.Object_Labels.Find(l => l.Color.Compare(ap.Symbol.Color));
				}

				if (cl == null || cl.StatusVisibility == ColorLabelStatusVisibility.Never)
				{
					ap.ForegroundColor = ap.Symbol.Color;
				}
				else
				{
					ap.ForegroundColor = Colors.Gray.ToColor();
				}
				ap.ObjectStatus = ObjectStatus.Modified;
			}

			foreach (var ap in BackAnnoAppearances)
				ap.ForegroundColor = ap.Symbol.Color;

			foreach (NetAppearance app in NetAppearances)
			{
				// A label matches only if its color agrees and its pipe flag fits the segment
				// width: width 1 needs a non-pipe label, wider segments need a pipe label, and
				// width 0 matches neither.
				ColorLabel cl = Design.ColorLabels.Net_Labels.Find(l => l.Color.Compare(app.Color)
					&& ((!l.IsPipe && app.SegmentWidth == 1) || (l.IsPipe && app.SegmentWidth > 1)));
				if (cl == null || cl.StatusVisibility == ColorLabelStatusVisibility.Never)
				{
					app.ViewType = NetViewType.Design;
				}
				else
				{
					app.ViewType = NetViewType.SessionGray;
				}
			}
		}

		public void ResetStatuses()
		{
			foreach (var ap in Appearances)
			{
				// Color follows the parent object's scope while status follows the appearance's
				// own scope, so the two can disagree.
				if (ap.ParentObject.InScope)
				{
					ap.ForegroundColor = DefaultColors.Session;
				}
				else
				{
					ap.ForegroundColor = DefaultColors.DarkSession;
				}
				if (ap.InScope)
				{
					ap.ObjectStatus = ObjectStatus.NotModified;
				}
				else
				{
					ap.ObjectStatus = ObjectStatus.Modified;
				}
			}
			foreach (var app in NetAppearances)
				app.ViewType = NetViewType.Design;
		}

		public void AddStatusesForParents(List<StatusItem> msgs)
		{
			foreach (var ap in Appearances)
			{
				Item i = null;
				if (ap.ParentObject is Item ct)
				{
					i = (Item)ap.ParentObject;
				}
				else if (ap.ParentObject is ItemObject io)
				{
					i = io.ParentItem;
				}

				if (i != null)
				{
					// Every message sees every appearance that has an item, so work grows as
					// appearances times messages.
					foreach (StatusItem si in msgs)
					{
						si.ApplyAppearance(ap, i.ID);
					}
				}
			}
		}
	}
}
