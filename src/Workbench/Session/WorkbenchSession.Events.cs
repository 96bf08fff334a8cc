/*
 * Publishes the session's change notifications (item statuses, main diagnosis, design view,
 * diagnostic mode, suspects, suspected connections) as events backed by delegate fields. Each add
 * accessor appends through CombineHandler's compare-and-swap loop and each remove goes through
 * RemoveHandler, while private On methods raise the event with the session as sender.
 */
using System;
using System.Threading;


namespace EVRALIX.Workbench.Session
{
	public partial class WorkbenchSession : EVRALIX.Xml.IXmlReader, EVRALIX.Xml.IXmlReaderPreProcess, EVRALIX.Xml.IXmlReaderPostProcessing, EVRALIX.Serialization.IDSISerializer, IDisposable
	{
		#region Events

		public event EventHandler ItemStatusesChangedEvent
		{
			add { CombineHandler(ref this.ItemStatusesChanged, value); }
			remove { RemoveHandler(ref this.ItemStatusesChanged, value); }
		}

		/// <summary>
		/// Does nothing when no handler is subscribed; otherwise calls every combined handler in
		/// subscription order.
		/// </summary>
		private void OnItemStatusesChanged(EventArgs e)
		{
			if (this.ItemStatusesChanged != null)
			{
				this.ItemStatusesChanged(this, e);
			}
		}

		public event EventHandler CurrentMainDiagnosisChangedEvent
		{
			add { CombineHandler(ref this.CurrentMainDiagnosisChanged, value); }
			remove { RemoveHandler(ref this.CurrentMainDiagnosisChanged, value); }
		}

		private void OnCurrentMainDiagnosisChanged(EventArgs e)
		{
			if (this.CurrentMainDiagnosisChanged != null)
			{
				this.CurrentMainDiagnosisChanged(this, e);
			}
		}

		public event Project.Events.DesignViewChangedHandler DesignViewChangedEvent
		{
			add { CombineHandler(ref this.DesignViewChanged, value); }
			remove { RemoveHandler(ref this.DesignViewChanged, value); }
		}

		private void OnDesignViewChanged(EventArgs e)
		{
			if (this.DesignViewChanged != null)
			{
				this.DesignViewChanged(this, e);
			}
		}

		public event Project.Events.DiagnosticModeChangedHandler DiagnosticModeChangedEvent
		{
			add { CombineHandler(ref this.DiagnosticModeChanged, value); }
			remove { RemoveHandler(ref this.DiagnosticModeChanged, value); }
		}

		/// <summary>
		/// Unlike the EventArgs raisers, this passes the typed mode-change arguments through
		/// unchanged to subscribers.
		/// </summary>
		private void OnDiagnosticModeChanged(Project.Events.DiagnosticModeChangedArgs e)
		{
			if (this.DiagnosticModeChanged != null)
			{
				this.DiagnosticModeChanged(this, e);
			}
		}

		public event EventHandler SuspectsCalculatedEvent
		{
			add { CombineHandler(ref this.SuspectsCalculated, value); }
			remove { RemoveHandler(ref this.SuspectsCalculated, value); }
		}

		private void OnSuspectsCalculated(EventArgs e)
		{
			if (this.SuspectsCalculated != null)
			{
				this.SuspectsCalculated(this, e);
			}
		}

		public event EventHandler SuspectedConnectionsUpdatedEvent
		{
			add { CombineHandler(ref this.SuspectedConnectionsUpdated, value); }
			remove { RemoveHandler(ref this.SuspectedConnectionsUpdated, value); }
		}

		private void OnSuspectedConnectionsUpdated(EventArgs e)
		{
			if (this.SuspectedConnectionsUpdated != null)
			{
				this.SuspectedConnectionsUpdated(this, e);
			}
		}

		/// <summary>
		/// Appends value to the delegate stored in field without a lock; when field is null,
		/// Delegate.Combine returns value itself, so the first subscriber becomes the whole field.
		/// </summary>
		private static void CombineHandler<T>(ref T field, T value) where T : class
		{
			T current = field;
			T previous;
			do
			{
				previous = current;
				T combined = Delegate.Combine(previous as Delegate, value as Delegate) as T;
				// CompareExchange writes combined only if field still holds previous and returns
				// what it held; a different result means another thread changed field, so the loop
				// retries from that newer delegate.
				current = Interlocked.CompareExchange(ref field, combined, previous);
			}
			while (current != previous);
		}

		#endregion
	} //end of App Session
} //end of namespace
