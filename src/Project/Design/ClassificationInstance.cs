/*
 * Holds a pair of integer IDs, a classification and one of its items, and tracks whether either
 * has changed since the flag was last cleared. The ID setters mark the instance as needing an
 * update, and StateChanged is raised only when that flag flips. The pair is written to and read
 * from XML attributes or a binary project stream. Loading either way sets the fields directly, so
 * no change is flagged.
 */
using EVRALIX.Project.Diagnostics;
using EVRALIX.Xml;
using System;
using System.Xml;
using EVRALIX.Serialization;

namespace EVRALIX.Project.Design
{
	public class ClassificationInstance : IXmlReader, IDisposable, IDSISerializer
	{
		public event EventHandler StateChanged;
		private void OnUpdateStateChanged(
			EventArgs e)
		{
			if (this.StateChanged != null)
			{
				this.StateChanged(this, e);
			}
		}
		private bool updateRequired;
		public bool UpdateRequired
		{
			get 
			{
				return updateRequired; 
			}
			set
			{
				// Comparing before assigning means StateChanged fires only on a flip, for example
				// false to true, and not on each repeated set of true.
				bool changed= updateRequired != value;
				updateRequired= value;
				if (changed)
				{
					OnUpdateStateChanged(EventArgs.Empty);
				}
			}
		}

		private int _classificationID;
		public int ClassificationID
		{
			get
			{
				return _classificationID;
			}
			set
			{
				// Setting the same value again leaves UpdateRequired untouched.
				if (_classificationID != value)
				{
					this._classificationID = value;
					UpdateRequired= true;
				}
			}
		}

		private int _classificationItemID;
		public int ClassificationItemID
		{
			get
			{
				return _classificationItemID;
			}
			set
			{
				if (_classificationItemID != value)
				{
					this._classificationItemID = value;
					UpdateRequired= true;
				}
			}
		}

		public void ClearUpdateRequired()
		{		
			// Writes the field directly, so clearing raises no StateChanged event.
			updateRequired= false;
		}
		#region Construction
		public ClassificationInstance()
		{			
			// -1 marks both IDs as unset; the internal constructor takes its values as given and
			// leaves UpdateRequired false.
			_classificationID= -1;
			_classificationItemID= -1;
		}
		
		internal ClassificationInstance(
			int classificationID,
			int classificationItemID)
		{
			_classificationID=classificationID;
			_classificationItemID=classificationItemID;
		}			
		#endregion

		#region IDisposable implementation
		private bool disposedValue = false;		
		protected virtual void Dispose(
			bool disposing)
		{
			if(!this.disposedValue)
			{
				if(disposing)
				{
					if (StateChanged != null)
					{
						// The invocation list is copied first, so removing handlers inside the
						// loop does not disturb it; afterwards no handler remains.
						Delegate[] items= StateChanged.GetInvocationList();
						for(int i= 0; i < items.Length; i++)
						{
							EventHandler ev = (EventHandler)items[i];
							StateChanged -= ev;
						}
					}
					
				}
				// Set even when called with disposing false, so later calls do nothing.
				disposedValue = true;
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion
		#region IXmlReader implementation
		public void ReadXml(
			MlReader myReader)
		{
			_classificationID= myReader.ReadIntAttribute("id");
			_classificationItemID= myReader.ReadIntAttribute("pk");
		}

		public bool Import(
			MlReader xmlReader,
			string ITRPath)
		{
			return false;
		}

		
		public void WriteXml(
			XmlWriter myWriter)
		{
			myWriter.WriteStartElement("TableItem");
			myWriter.WriteAttributeString("id", _classificationID.ToString());
			myWriter.WriteAttributeString("pk", _classificationItemID.ToString());
			myWriter.WriteEndElement();
		}		
		#endregion
		#region IDSISerializer implementation
		private static readonly short FILEVER= (short)ResourceArrays.GetInt32Element(5);
		
		public void Read(ProjectReader reader)
		{
			// Read must follow the order Write produces: version, then classification ID, then
			// item ID.
			reader.ReadFileVersionNumber();
			this._classificationID = reader.ReadInt();
			this._classificationItemID = reader.ReadInt();
		}

		public int Write(ProjectWriter writer)
		{
			writer.SetFileVersionNumber(FILEVER);
			writer.WriteInt(this._classificationID);
			writer.WriteInt(this._classificationItemID);
			return ResourceArrays.GetInt32Element(33);
		}
		#endregion
	}
}
