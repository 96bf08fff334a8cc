/*
 * Holds the state of one workbench diagnostic (identity, name, description, file paths, defaults
 * collections, session and licensing objects) and gives it six public events that other code can
 * subscribe to. Each event's add and remove accessors update a private delegate field with a
 * lock-free compare-and-swap loop, so concurrent subscribers do not overwrite each other's
 * changes. The private On methods read those same fields and invoke every attached handler with
 * this instance as sender. Subscribers attach through the public events, and code inside the class
 * calls the matching On method to notify them.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Runtime.ConstrainedExecution;
using System.Windows.Forms;
using EVRALIX.EmbeddedFormat;
using EVRALIX.Licensing;
using EVRALIX.Project;
using EVRALIX.Project.Controls;
using EVRALIX.Project.Events;
using EVRALIX.Project.Maintenance;
using EVRALIX.Project.Types;
using EVRALIX.Project.Views;
using EVRALIX.Workbench.Configuration;
using EVRALIX.Workbench.Defaults;
using EVRALIX.Workbench.PanelDefaults;
using EVRALIX.Workbench.Session;
using EVRALIX.Xml;
using Telerik.WinControls.UI;

namespace EVRALIX.Workbench
{
	public sealed partial class WorkbenchDiagnostic : IXmlReader, IXmlReaderPreProcess, IXmlReaderPostProcessing, IDisposable
	{
		private WorkbenchConfiguration configuration;

		/// <summary>
		/// Delegate behind UpdateStateNotified; it stays null until a handler is added and goes
		/// back to null once the last one is removed.
		/// </summary>
		private System.EventHandler UpdateStateChanged;

		private System.EventHandler DesignChanged;

		private OpenPropertiesHandler OpenProperties;

		private System.EventHandler ThumbnailChanged;

		private OpenInfoDesignHandler OpenInfoDesign;

		private OpenDesignViewHandler OpenDesignView;

		private System.EventHandler ViewListChanged;

		private System.EventHandler NameChanged;

		/// <summary>
		/// NonSerialized keeps this delegate, and so its subscribers, out of any binary
		/// serialization of the instance; no other delegate field here carries the attribute.
		/// </summary>
		[field: NonSerialized]
		private ViewDetailsChangedEventHandler ViewDetailsChangedCategory;

		private System.EventHandler CurrentAppliedRightsChanged;

		private System.EventHandler InfoDesignCollectionChanged;

		private System.EventHandler InstructionCollectionChanged;

		private System.EventHandler NodeViewCollectionChanged;

		private System.EventHandler RequirementCollectionChanged;

		private System.EventHandler DefaultViewsCollectionChanged;

		private System.EventHandler FileReferenceChanged;

		/// <summary>
		/// Starts as a new random Guid for every instance, so two freshly constructed diagnostics
		/// never share one by default.
		/// </summary>
		private Guid _guid = Guid.NewGuid();

		private int _id;

		private string _name;

		private string _description;

		private string _designFile;

		private DiagMLVersion _version;

		private string _thumbnailImage;

		private bool _useMatchingUutInResults;

		private StartupConfiguration _startup;

		private TestDefaults _testDefaults;

		private FaultGroupDefaults _faultGroupDefaults;

		private FaultGroupHashListCollection _faultGroupHashListCollection;

		private FaultGroupRepairItemHashListCollection _repairItemFaultGroups;

		private PanelDefaultsCollection _panelDefaults;

		private EmbeddedDiagnosticConfiguration _embeddedConfiguration;

		private string _dynamicReasonerFile;

		private string rootPath;

		private ProjectData design;

		private ProjectItem parentItem;

		private string diagnosticDirectory;

		private SessionOptions _sessionOptions;

		private string _defaultIPAddress;

		private int _defaultTcpPort;

		private bool _updateRequired;

		private IWBLicenseManager _licenseManager;

		private const int RecentFileCount = 4;

		private bool _isDisposed;

		private bool topLevelOnly;

		/// <summary>
		/// The same compare-and-swap pattern appears in every custom event accessor below; only the
		/// delegate field and handler type differ.
		/// </summary>
		public event System.EventHandler UpdateStateNotified
		{
			add
			{
				// Take a snapshot of the current list; the loop then builds a new combined
				// delegate from this snapshot.
				System.EventHandler currentHandler = this.UpdateStateChanged;
				System.EventHandler oldHandler;
				do
				{
					oldHandler = currentHandler;
					System.EventHandler newHandler = (System.EventHandler)System.Delegate.Combine(oldHandler, value);
					// CompareExchange writes newHandler only if the field still equals oldHandler,
					// and it returns whatever the field held. Example: with A subscribed, adding B
					// builds A+B; if another thread has meanwhile set A+C, the call returns A+C,
					// nothing is written, and the next pass combines A+C with B.
					currentHandler = System.Threading.Interlocked.CompareExchange(ref this.UpdateStateChanged, newHandler, oldHandler);
				}
				while (currentHandler != oldHandler);
			}
			remove
			{
				System.EventHandler currentHandler = this.UpdateStateChanged;
				System.EventHandler oldHandler;
				do
				{
					oldHandler = currentHandler;
					// Delegate.Remove drops the last occurrence of value from the list. If value
					// is absent, the list comes back unchanged. If it was the only entry, the
					// result is null, which the On methods treat as having no subscribers.
					System.EventHandler newHandler = (System.EventHandler)System.Delegate.Remove(oldHandler, value);
					currentHandler = System.Threading.Interlocked.CompareExchange(ref this.UpdateStateChanged, newHandler, oldHandler);
				}
				while (currentHandler != oldHandler);
			}
		}

		/// <summary>
		/// Wraps DesignChanged with the same retrying combine and remove steps as
		/// UpdateStateNotified.
		/// </summary>
		public event System.EventHandler DesignModified
		{
			add
			{
				System.EventHandler currentHandler = this.DesignChanged;
				System.EventHandler oldHandler;
				do
				{
					oldHandler = currentHandler;
					System.EventHandler newHandler = (System.EventHandler)System.Delegate.Combine(oldHandler, value);
					currentHandler = System.Threading.Interlocked.CompareExchange(ref this.DesignChanged, newHandler, oldHandler);
				}
				while (currentHandler != oldHandler);
			}
			remove
			{
				System.EventHandler currentHandler = this.DesignChanged;
				System.EventHandler oldHandler;
				do
				{
					oldHandler = currentHandler;
					System.EventHandler newHandler = (System.EventHandler)System.Delegate.Remove(oldHandler, value);
					currentHandler = System.Threading.Interlocked.CompareExchange(ref this.DesignChanged, newHandler, oldHandler);
				}
				while (currentHandler != oldHandler);
			}
		}

		/// <summary>
		/// Wraps OpenProperties. Its handlers receive an OpenPropertiesArgs rather than plain
		/// EventArgs.
		/// </summary>
		public event OpenPropertiesHandler PropertiesRequested
		{
			add
			{
				OpenPropertiesHandler currentHandler = this.OpenProperties;
				OpenPropertiesHandler oldHandler;
				do
				{
					oldHandler = currentHandler;
					OpenPropertiesHandler newHandler = (OpenPropertiesHandler)System.Delegate.Combine(oldHandler, value);
					currentHandler = System.Threading.Interlocked.CompareExchange(ref this.OpenProperties, newHandler, oldHandler);
				}
				while (currentHandler != oldHandler);
			}
			remove
			{
				OpenPropertiesHandler currentHandler = this.OpenProperties;
				OpenPropertiesHandler oldHandler;
				do
				{
					oldHandler = currentHandler;
					OpenPropertiesHandler newHandler = (OpenPropertiesHandler)System.Delegate.Remove(oldHandler, value);
					currentHandler = System.Threading.Interlocked.CompareExchange(ref this.OpenProperties, newHandler, oldHandler);
				}
				while (currentHandler != oldHandler);
			}
		}

		/// <summary>
		/// Wraps ThumbnailChanged with the same compare-and-swap accessors.
		/// </summary>
		public event System.EventHandler ThumbnailRefreshed
		{
			add
			{
				System.EventHandler currentHandler = this.ThumbnailChanged;
				System.EventHandler oldHandler;
				do
				{
					oldHandler = currentHandler;
					System.EventHandler newHandler = (System.EventHandler)System.Delegate.Combine(oldHandler, value);
					currentHandler = System.Threading.Interlocked.CompareExchange(ref this.ThumbnailChanged, newHandler, oldHandler);
				}
				while (currentHandler != oldHandler);
			}
			remove
			{
				System.EventHandler currentHandler = this.ThumbnailChanged;
				System.EventHandler oldHandler;
				do
				{
					oldHandler = currentHandler;
					System.EventHandler newHandler = (System.EventHandler)System.Delegate.Remove(oldHandler, value);
					currentHandler = System.Threading.Interlocked.CompareExchange(ref this.ThumbnailChanged, newHandler, oldHandler);
				}
				while (currentHandler != oldHandler);
			}
		}

		/// <summary>
		/// Wraps OpenInfoDesign. Handlers get an OpenInfoDesignArgs describing the request.
		/// </summary>
		public event OpenInfoDesignHandler InfoDesignRequested
		{
			add
			{
				OpenInfoDesignHandler currentHandler = this.OpenInfoDesign;
				OpenInfoDesignHandler oldHandler;
				do
				{
					oldHandler = currentHandler;
					OpenInfoDesignHandler newHandler = (OpenInfoDesignHandler)System.Delegate.Combine(oldHandler, value);
					currentHandler = System.Threading.Interlocked.CompareExchange(ref this.OpenInfoDesign, newHandler, oldHandler);
				}
				while (currentHandler != oldHandler);
			}
			remove
			{
				OpenInfoDesignHandler currentHandler = this.OpenInfoDesign;
				OpenInfoDesignHandler oldHandler;
				do
				{
					oldHandler = currentHandler;
					OpenInfoDesignHandler newHandler = (OpenInfoDesignHandler)System.Delegate.Remove(oldHandler, value);
					currentHandler = System.Threading.Interlocked.CompareExchange(ref this.OpenInfoDesign, newHandler, oldHandler);
				}
				while (currentHandler != oldHandler);
			}
		}

		/// <summary>
		/// Wraps OpenDesignView. Handlers get an OpenDesignViewArgs describing the request.
		/// </summary>
		public event OpenDesignViewHandler DesignViewRequested
		{
			add
			{
				OpenDesignViewHandler currentHandler = this.OpenDesignView;
				OpenDesignViewHandler oldHandler;
				do
				{
					oldHandler = currentHandler;
					OpenDesignViewHandler newHandler = (OpenDesignViewHandler)System.Delegate.Combine(oldHandler, value);
					currentHandler = System.Threading.Interlocked.CompareExchange(ref this.OpenDesignView, newHandler, oldHandler);
				}
				while (currentHandler != oldHandler);
			}
			remove
			{
				OpenDesignViewHandler currentHandler = this.OpenDesignView;
				OpenDesignViewHandler oldHandler;
				do
				{
					oldHandler = currentHandler;
					OpenDesignViewHandler newHandler = (OpenDesignViewHandler)System.Delegate.Remove(oldHandler, value);
					currentHandler = System.Threading.Interlocked.CompareExchange(ref this.OpenDesignView, newHandler, oldHandler);
				}
				while (currentHandler != oldHandler);
			}
		}

		/// <summary>
		/// Raises UpdateStateNotified. Handlers run synchronously on the calling thread, in the
		/// order they were added, before this method returns.
		/// </summary>
		private void OnUpdateStateChanged(System.EventArgs e)
		{
			// With no subscribers the field is null, and invoking it would throw
			// NullReferenceException, so the call is skipped.
			if (this.UpdateStateChanged != null)
			{
				this.UpdateStateChanged(this, e);
			}
		}

		/// <summary>
		/// Raises DesignModified to every attached handler, passing this instance as sender.
		/// </summary>
		private void OnDesignChanged(System.EventArgs e)
		{
			if (this.DesignChanged != null)
			{
				this.DesignChanged(this, e);
			}
		}

		/// <summary>
		/// Raises PropertiesRequested. Every handler receives the same args instance, in
		/// subscription order.
		/// </summary>
		private void OnOpenProperties(OpenPropertiesArgs e)
		{
			if (this.OpenProperties != null)
			{
				this.OpenProperties(this, e);
			}
		}

		/// <summary>
		/// Raises ThumbnailRefreshed, or does nothing when no handler is attached.
		/// </summary>
		private void OnThumbnailChanged(System.EventArgs e)
		{
			if (this.ThumbnailChanged != null)
			{
				this.ThumbnailChanged(this, e);
			}
		}

		/// <summary>
		/// Raises InfoDesignRequested, passing the caller's args unchanged to each handler.
		/// </summary>
		private void OnOpenInfoDesign(OpenInfoDesignArgs e)
		{
			if (this.OpenInfoDesign != null)
			{
				this.OpenInfoDesign(this, e);
			}
		}

		/// <summary>
		/// Raises DesignViewRequested; as in the other On methods, a null field means no handler
		/// runs.
		/// </summary>
		private void OnOpenDesignView(OpenDesignViewArgs e)
		{
			if (this.OpenDesignView != null)
			{
				this.OpenDesignView(this, e);
			}
		}
	}
}
