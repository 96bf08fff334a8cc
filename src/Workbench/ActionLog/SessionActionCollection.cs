/*
 * Keeps an ordered in-memory list of session actions and raises ItemsChanged after each Add,
 * ResetForUser or Clear. Adding to an empty list first inserts a begin-troubleshooting entry with
 * the current time and that action's user, so a non-empty log always opens with such an entry.
 * AddTestResult converts a test result and passes it through Add.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace EVRALIX.Workbench.ActionLog
{
	public class SessionActionCollection : IEnumerable<SessionAction>
	{
		private EventHandler CollectionChanged;

		private List<SessionAction> _list;

		public int Count => _list.Count;

		public SessionAction this[int index] => _list[index];

		public SessionActionCollection()
		{
			_list = new List<SessionAction>();
		}

		public void Add(SessionAction a)
		{
			// Null actions are ignored, and the event is not raised.
			if (a != null)
			{
				if (_list.Count == 0)
				{
					// The first Add to an empty list leaves Count at 2: the begin entry, then a.
					_list.Add(SessionAction.GetSessionActionForBeginTroubleshooting(DateTime.Now, a.UserName));
				}
				_list.Add(a);
				OnCollectionChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Unlike Clear, this leaves one begin-troubleshooting entry for user a, so Count is 1
		/// afterward.
		/// </summary>
		public void ResetForUser(string a)
		{
			_list.Clear();
			_list.Add(SessionAction.GetSessionActionForBeginTroubleshooting(DateTime.Now, a));
			OnCollectionChanged(EventArgs.Empty);
		}

		public void Clear()
		{
			_list.Clear();
			OnCollectionChanged(EventArgs.Empty);
		}

		public IEnumerator<SessionAction> GetEnumerator()
		{
			return _list.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return _list.GetEnumerator();
		}

		public void AddTestResult(EVRALIX.Project.Tests.Results.TestResult r, string user)
		{
			SessionAction sessionActionForTest = SessionAction.GetTestResultAction(r, user);
			// A null result from GetTestResultAction adds nothing and raises no event.
			if (sessionActionForTest != null)
			{
				Add(sessionActionForTest);
			}
		}

		public event EventHandler ItemsChanged
		{
			// Subscribes without a lock: the combine is retried until CompareExchange finds that
			// no other thread changed the handler in the meantime.
			add
			{
				EventHandler currentHandler = this.CollectionChanged;
				EventHandler oldHandler;
				do
				{
					oldHandler = currentHandler;
					EventHandler newHandler = (EventHandler)System.Delegate.Combine(oldHandler, value);
					currentHandler = System.Threading.Interlocked.CompareExchange(ref this.CollectionChanged, newHandler, oldHandler);
				}
				while ((object)currentHandler != oldHandler);
			}
			remove
			{
				EventHandler currentHandler = this.CollectionChanged;
				EventHandler oldHandler;
				do
				{
					oldHandler = currentHandler;
					EventHandler newHandler = (EventHandler)System.Delegate.Remove(oldHandler, value);
					currentHandler = System.Threading.Interlocked.CompareExchange(ref this.CollectionChanged, newHandler, oldHandler);
				}
				while ((object)currentHandler != oldHandler);
			}
		}

		private void OnCollectionChanged(EventArgs e)
		{
			this.CollectionChanged?.Invoke(this, e);
		}
	}
}
