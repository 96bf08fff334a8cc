/*
 * Wires this workbench object to change notifications from its many member collections and
 * settings, and removes that wiring again when the object is disposed. SetupEvents routes nearly
 * every member's StateChanged-style event to Object_UpdateStateChanged, which only sets
 * UpdateRequired. Collection changes go to dedicated handlers, and view or category list changes
 * are forwarded through OnViewListChanged. Configuration's CurrentAppliedRightsChanged is relayed
 * to subscribers of AppliedRightsChanged. ReleaseResources calls ClearEvents, the mirror of
 * SetupEvents, before releasing members, and the _isDisposed flag makes it run at most once.
 */
using System;
using System.Threading;
using EVRALIX.Project.Events;
using EVRALIX.Xml;

namespace EVRALIX.Workbench
{
	public sealed partial class WorkbenchDiagnostic : IXmlReader, IXmlReaderPreProcess, IXmlReaderPostProcessing, IDisposable
	{
		/// <summary>
		/// A custom event whose accessors update the CurrentAppliedRightsChanged backing field
		/// without a lock, using a compare-and-swap loop.
		/// </summary>
		public event EventHandler AppliedRightsChanged
		{
			// Builds the combined delegate and swaps it in only if the field still holds the value
			// read. Example: if another thread adds handler B after this thread read null,
			// CompareExchange returns B rather than null, so the loop retries with B as the base
			// and produces B+value. Neither subscription is lost.
			add
			{
				EventHandler oldHandler = default(EventHandler);
				EventHandler currentAppliedRightsChanged = this.CurrentAppliedRightsChanged;
				EventHandler newHandler;
				do
				{
					oldHandler = currentAppliedRightsChanged;
					newHandler = (EventHandler)Delegate.Combine(oldHandler, value);
					currentAppliedRightsChanged = Interlocked.CompareExchange<EventHandler>(ref this.CurrentAppliedRightsChanged, newHandler, oldHandler);
				}
				while (currentAppliedRightsChanged != oldHandler);
			}
			// Uses the same retry loop as add. Delegate.Remove drops the last occurrence of value
			// from the list, and removing the only subscriber leaves the field null.
			remove
			{
				EventHandler oldHandler = default(EventHandler);
				EventHandler currentAppliedRightsChanged = this.CurrentAppliedRightsChanged;
				EventHandler newHandler;
				do
				{
					oldHandler = currentAppliedRightsChanged;
					newHandler = (EventHandler)Delegate.Remove(oldHandler, value);
					currentAppliedRightsChanged = Interlocked.CompareExchange<EventHandler>(ref this.CurrentAppliedRightsChanged, newHandler, oldHandler);
				}
				while (currentAppliedRightsChanged != oldHandler);
			}
		}

		/// <summary>
		/// Raises the event only when at least one handler is attached, and passes this workbench
		/// as the sender.
		/// </summary>
		private void OnCurrentAppliedRightsChanged(EventArgs e)
		{
			if (this.CurrentAppliedRightsChanged != null)
			{
				this.CurrentAppliedRightsChanged(this, e);
			}
		}

		/// <summary>
		/// Relays the configuration's notification. Listeners see this object as the sender and
		/// EventArgs.Empty, not the configuration's own arguments.
		/// </summary>
		private void Configuration_CurrentAppliedRightsChanged(object sender, EventArgs e)
		{
			this.OnCurrentAppliedRightsChanged(EventArgs.Empty);
		}

		/// <summary>
		/// Each subscription here has a matching removal in ClearEvents, and any new one must be
		/// added there too. Otherwise the member keeps a delegate that references this object.
		/// Calling this method twice would attach every handler twice, because delegate combination
		/// allows duplicates.
		/// </summary>
		private void SetupEvents()
		{
			this.Views.StateChanged += new EventHandler(this.Object_UpdateStateChanged);
			this.Views.ViewListChanged += new EventHandler(this.Object_ViewListChanged);
			this.InfoDesigns.StateChanged += new EventHandler(this.Object_UpdateStateChanged);
			this.References.CollectionChanged += new EventHandler(this.Instructions_CollectionChanged);
			this.References.StateChanged += new EventHandler(this.Object_UpdateStateChanged);
			this.NodeViews.CollectionChanged += new EventHandler(this.NodeViews_CollectionChanged);
			this.NodeViews.StateChanged += new EventHandler(this.Object_UpdateStateChanged);
			this.Requirements.CollectionChanged += new EventHandler(this.Requirements_CollectionChanged);
			this.Requirements.StateChanged += new EventHandler(this.Object_UpdateStateChanged);
			this.DefaultViews.CollectionChanged += new EventHandler(this.DefaultViews_CollectionChanged);
			this.DefaultViews.StateChanged += new EventHandler(this.Object_UpdateStateChanged);
			this.WebPublishOptions.StateChanged += new EventHandler(this.Object_UpdateStateChanged);
			this.TestResultsConfiguration.StateChanged += new EventHandler(this.Object_UpdateStateChanged);
			this.FaultGroups.StateChanged += new EventHandler(this.Object_UpdateStateChanged);
			this.Tests.StateChanged += new EventHandler(this.Object_UpdateStateChanged);
			this.WorkbenchStrategies.UpdateStateChangedEvent += new EventHandler(this.Object_UpdateStateChanged);
			this.FaultGroupHash.StateChanged += new EventHandler(this.Object_UpdateStateChanged);
			this.ViewCategories.StateChanged += new EventHandler(this.Object_UpdateStateChanged);
			this.ViewCategories.ViewListChanged += new EventHandler(this.Object_ViewListChanged);
			this.ViewCategories.CategoryListChanged += new EventHandler(this.Object_ViewListChanged);
			this.Layouts.LayoutChanged += new EventHandler(this.Object_UpdateStateChanged);
			this.Layouts.StateChanged += new EventHandler(this.Object_UpdateStateChanged);
			this.DocumentReferences.StateChanged += new EventHandler(this.Object_UpdateStateChanged);
			// The same method is bound to a different delegate type here, so
			// ReferenceChangedHandler's parameters must be compatible with (object, EventArgs).
			this.DocumentReferences.ReferenceChanged += new EVRALIX.Project.References.ReferenceChangedHandler(this.Object_UpdateStateChanged);
			this.ItemAspects.AspectChanged += new EventHandler(this.Object_UpdateStateChanged);
			this.ItemAspects.StateChanged += new EventHandler(this.Object_UpdateStateChanged);
			this.Startup.StateChanged += new EventHandler(this.Object_UpdateStateChanged);
			// Configuration is the only member whose null case is handled during subscription.
			if (this.Configuration != null)
			{
				this.Configuration.StateChanged += new EventHandler(this.Object_UpdateStateChanged);
				this.Configuration.CurrentAppliedRightsChanged += new EventHandler(this.Configuration_CurrentAppliedRightsChanged);
			}
			this.Reports.StateChanged += new EventHandler(this.Object_UpdateStateChanged);
			this.PopupMessages.StateChanged += new EventHandler(this.Object_UpdateStateChanged);
			this.MessageSets.StateChanged += new EventHandler(this.Object_UpdateStateChanged);
			this.TestDefaults.StateChanged += new EventHandler(this.Object_UpdateStateChanged);
			this.FaultGroupDefaults.StateChanged += new EventHandler(this.Object_UpdateStateChanged);
			this.RepairItemFaultGroups.StateChanged += new EventHandler(this.Object_UpdateStateChanged);
			this.PanelDefaults.StateChanged += new EventHandler(this.Object_UpdateStateChanged);
			this.Classifications.StateChanged += new EventHandler(this.Object_UpdateStateChanged);
			this.AllClassificationItems.StateChanged += new EventHandler(this.Object_UpdateStateChanged);
			this.SelectionSets.StateChanged += new EventHandler(this.Object_UpdateStateChanged);
			this.CombinationSubsets.StateChanged += new EventHandler(this.Object_UpdateStateChanged);
			// Subscribes through the backing field, while ReleaseResources disposes the object
			// through the EmbeddedConfiguration property.
			this._embeddedConfiguration.StateChanged += new EventHandler(this.Object_UpdateStateChanged);
			this.SelectionSets.CollectionChanged += new EventHandler(this.Subsets_CollectionChanged);
			this.CombinationSubsets.CollectionChanged += new EventHandler(this.Subsets_CollectionChanged);
			this.UserAgreements.StateChanged += new EventHandler(this.Object_UpdateStateChanged);
		}

		/// <summary>
		/// Any change to the selection sets or the combination subsets rebuilds the combined subset
		/// list through UpdateAllSubsets.
		/// </summary>
		private void Subsets_CollectionChanged(object sender, EventArgs e)
		{
			this.UpdateAllSubsets();
		}

		/// <summary>
		/// Keeps the original sender, so listeners can tell whether Views or ViewCategories raised
		/// the change, but drops the event arguments.
		/// </summary>
		private void Object_ViewListChanged(object sender, EventArgs e)
		{
			this.OnViewListChanged(sender, EventArgs.Empty);
		}

		/// <summary>
		/// Removal works with freshly created delegates because delegates compare equal when they
		/// share the same target and method. That makes each line here match its counterpart in
		/// SetupEvents.
		/// </summary>
		private void ClearEvents()
		{
			this.Views.StateChanged -= new EventHandler(this.Object_UpdateStateChanged);
			this.Views.ViewListChanged -= new EventHandler(this.Object_ViewListChanged);
			this.InfoDesigns.StateChanged -= new EventHandler(this.Object_UpdateStateChanged);
			this.References.CollectionChanged -= new EventHandler(this.Instructions_CollectionChanged);
			this.References.StateChanged -= new EventHandler(this.Object_UpdateStateChanged);
			this.NodeViews.CollectionChanged -= new EventHandler(this.NodeViews_CollectionChanged);
			this.NodeViews.StateChanged -= new EventHandler(this.Object_UpdateStateChanged);
			this.Requirements.CollectionChanged -= new EventHandler(this.Requirements_CollectionChanged);
			this.Requirements.StateChanged -= new EventHandler(this.Object_UpdateStateChanged);
			this.DefaultViews.CollectionChanged -= new EventHandler(this.DefaultViews_CollectionChanged);
			this.DefaultViews.StateChanged -= new EventHandler(this.Object_UpdateStateChanged);
			this.WebPublishOptions.StateChanged -= new EventHandler(this.Object_UpdateStateChanged);
			this.TestResultsConfiguration.StateChanged -= new EventHandler(this.Object_UpdateStateChanged);
			this.FaultGroups.StateChanged -= new EventHandler(this.Object_UpdateStateChanged);
			this.FaultGroupHash.StateChanged -= new EventHandler(this.Object_UpdateStateChanged);
			this.Tests.StateChanged -= new EventHandler(this.Object_UpdateStateChanged);
			this.WorkbenchStrategies.UpdateStateChangedEvent -= new EventHandler(this.Object_UpdateStateChanged);
			this.ViewCategories.StateChanged -= new EventHandler(this.Object_UpdateStateChanged);
			this.ViewCategories.ViewListChanged -= new EventHandler(this.Object_ViewListChanged);
			this.ViewCategories.CategoryListChanged -= new EventHandler(this.Object_ViewListChanged);
			this.Layouts.LayoutChanged -= new EventHandler(this.Object_UpdateStateChanged);
			this.Layouts.StateChanged -= new EventHandler(this.Object_UpdateStateChanged);
			this.DocumentReferences.StateChanged -= new EventHandler(this.Object_UpdateStateChanged);
			this.DocumentReferences.ReferenceChanged -= new EVRALIX.Project.References.ReferenceChangedHandler(this.Object_UpdateStateChanged);
			this.ItemAspects.AspectChanged -= new EventHandler(this.Object_UpdateStateChanged);
			this.ItemAspects.StateChanged -= new EventHandler(this.Object_UpdateStateChanged);
			this.Startup.StateChanged -= new EventHandler(this.Object_UpdateStateChanged);
			if (this.Configuration != null)
			{
				this.Configuration.StateChanged -= new EventHandler(this.Object_UpdateStateChanged);
				this.Configuration.CurrentAppliedRightsChanged -= new EventHandler(this.Configuration_CurrentAppliedRightsChanged);
			}
			this.Reports.StateChanged -= new EventHandler(this.Object_UpdateStateChanged);
			this.PopupMessages.StateChanged -= new EventHandler(this.Object_UpdateStateChanged);
			this.MessageSets.StateChanged -= new EventHandler(this.Object_UpdateStateChanged);
			this.TestDefaults.StateChanged -= new EventHandler(this.Object_UpdateStateChanged);
			this.FaultGroupDefaults.StateChanged -= new EventHandler(this.Object_UpdateStateChanged);
			this.RepairItemFaultGroups.StateChanged -= new EventHandler(this.Object_UpdateStateChanged);
			this.PanelDefaults.StateChanged -= new EventHandler(this.Object_UpdateStateChanged);
			this.Classifications.StateChanged -= new EventHandler(this.Object_UpdateStateChanged);
			this.AllClassificationItems.StateChanged -= new EventHandler(this.Object_UpdateStateChanged);
			this.SelectionSets.StateChanged -= new EventHandler(this.Object_UpdateStateChanged);
			this.CombinationSubsets.StateChanged -= new EventHandler(this.Object_UpdateStateChanged);
			this._embeddedConfiguration.StateChanged -= new EventHandler(this.Object_UpdateStateChanged);
			this.SelectionSets.CollectionChanged -= new EventHandler(this.Subsets_CollectionChanged);
			this.CombinationSubsets.CollectionChanged -= new EventHandler(this.Subsets_CollectionChanged);
			this.UserAgreements.StateChanged -= new EventHandler(this.Object_UpdateStateChanged);
		}

		/// <summary>
		/// Runs the managed cleanup path, then tells the runtime not to finalize this object.
		/// </summary>
		public void Dispose()
		{
			this.ReleaseResources(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Does nothing when disposing is false. _isDisposed is set only after every step has
		/// finished, so if a step throws, the flag stays false and a later call starts again from
		/// the top.
		/// </summary>
		public void ReleaseResources(bool disposing)
		{
			if (!this._isDisposed && disposing)
			{
				// Disposes the design and clears the reference, so a repeated pass skips it.
				if (this.design != null)
				{
					this.design.Dispose();
					this.design = null;
				}
				// GetInvocationList returns a snapshot array, so removing each handler through the
				// UpdateStateNotified accessor while looping does not disturb the iteration. The
				// blocks that follow repeat this pattern for other backing delegates and their
				// events.
				if (this.UpdateStateChanged != null)
				{
					foreach (EventHandler handler in this.UpdateStateChanged.GetInvocationList())
					{
						this.UpdateStateNotified -= handler;
					}
				}
				if (this.DesignChanged != null)
				{
					foreach (EventHandler handler in this.DesignChanged.GetInvocationList())
					{
						this.DesignModified -= handler;
					}
				}
				// The loop variable uses the specific delegate type, so every entry in the list
				// must be an OpenPropertiesHandler or the cast in foreach throws.
				if (this.OpenProperties != null)
				{
					foreach (OpenPropertiesHandler handler in this.OpenProperties.GetInvocationList())
					{
						this.PropertiesRequested -= handler;
					}
				}
				if (this.ThumbnailChanged != null)
				{
					foreach (EventHandler handler in this.ThumbnailChanged.GetInvocationList())
					{
						this.ThumbnailRefreshed -= handler;
					}
				}
				if (this.OpenInfoDesign != null)
				{
					foreach (OpenInfoDesignHandler handler in this.OpenInfoDesign.GetInvocationList())
					{
						this.InfoDesignRequested -= handler;
					}
				}
				if (this.OpenDesignView != null)
				{
					foreach (OpenDesignViewHandler handler in this.OpenDesignView.GetInvocationList())
					{
						this.DesignViewRequested -= handler;
					}
				}
				if (this.NameChanged != null)
				{
					foreach (EventHandler handler in this.NameChanged.GetInvocationList())
					{
						this.NameChangedEvent -= handler;
					}
				}
				// _version is disposed when present but is not set to null.
				if (this._version != null)
				{
					this._version.Dispose();
				}
				// Runs before any member is torn down, so StateChanged events raised during
				// teardown no longer reach Object_UpdateStateChanged or the subset handlers.
				this.ClearEvents();
				// Members are released with either Dispose or Release, depending on their type.
				// Only Reports, configuration, PopupMessages and MessageSets are null-checked, so
				// a null value in any other member throws NullReferenceException here.
				this.Views.Dispose();
				this.InfoDesigns.Release();
				this.References.Dispose();
				this.NodeViews.Release();
				this.Requirements.Dispose();
				this.DefaultViews.Release();
				this.WebPublishOptions.Release();
				this.TestResultsConfiguration.Dispose();
				this.Tests.Release();
				this.FaultGroups.Release();
				this.WorkbenchStrategies.Dispose();
				this.FaultGroupHash.Dispose();
				this.ViewCategories.Dispose();
				this.Layouts.Dispose();
				this.DocumentReferences.Dispose();
				this.ItemAspects.Dispose();
				this.Startup.Release();
				if (this.Reports != null)
				{
					this.Reports.Release();
				}
				// Runs after ClearEvents has removed the Configuration subscriptions, then clears
				// the field.
				if (this.configuration != null)
				{
					this.configuration.Release();
					this.configuration = null;
				}
				if (this.PopupMessages != null)
				{
					this.PopupMessages.Dispose();
				}
				if (this.MessageSets != null)
				{
					// MessageSets is emptied with ClearItems rather than disposed.
					this.MessageSets.ClearItems(true);
				}
				this.TestDefaults.Dispose();
				this.FaultGroupDefaults.Dispose();
				this.RepairItemFaultGroups.Dispose();
				this.PanelDefaults.Dispose();
				this.Classifications.Dispose();
				this.AllClassificationItems.Dispose();
				this.SelectionSets.Dispose();
				this.CombinationSubsets.Dispose();
				this.EmbeddedConfiguration.Dispose();
				// AllSubsets is not subscribed in SetupEvents, but it is still disposed here.
				this.AllSubsets.Dispose();
				this.UserAgreements.Dispose();
				// The license reload is the last teardown step before the object is marked as
				// disposed.
				this._licenseManager.ReloadLicense();
				// Reached only when every preceding step succeeded, which makes later calls
				// no-ops.
				this._isDisposed = true;
			}
		}

		/// <summary>
		/// Every subscribed source funnels into this one flag, ignoring the sender and the
		/// arguments. Repeated events just set it to true again, and nothing is raised from here.
		/// </summary>
		private void Object_UpdateStateChanged(object sender, EventArgs e)
		{
			this.UpdateRequired = true;
		}
	}
}
