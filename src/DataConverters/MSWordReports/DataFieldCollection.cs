/*
 * Keeps a set of report data fields in two lists over the same objects: one ordered by HashCode
 * for binary-search lookup, the other ordered by Name for indexing, enumeration and XML output.
 * AddField, FindByName, RemoveByName and ReplaceField each run a lower-bound binary search on the
 * hash-ordered list and then compare Name among entries with equal HashCode. AddField re-sorts
 * both lists after each insert. Import builds one field from XML, subscribes to its StateChanged
 * and adds it, so a change in an imported field sets UpdateRequired and raises the collection's
 * own StateChanged. RefreshFields clears the flag and marks each field up to date, while Reset
 * disposes all fields and detaches every listener.
 */
using System;
using System.Collections.Generic;

using EVRALIX.Xml     ;

namespace EVRALIX.DataConverters.MSWordReports
   {
   public class DataFieldCollection : IXmlReader, IEnumerable<DataField>
      {
      /// <summary>
      /// Backing delegate for StateChanged; it is raised through OnUpdateStateChanged and emptied
      /// by Release.
      /// </summary>
      private EventHandler UpdateStateChanged;
      public event EventHandler StateChanged
         {
         add    { UpdateStateChanged += value; }
         remove { UpdateStateChanged -= value; }
         }
      /// <summary>
      /// _hashList is kept ascending by HashCode and _NameList ascending by Name, both holding the
      /// same DataField instances. The search loops bound _hashList indices by _NameList.Count, so
      /// the two lists must keep equal length.
      /// </summary>
      private   List<DataField> _hashList, 
                                _NameList 
                                                        ;
      private bool updateRequired;
      public bool UpdateRequired
         {
         set
            {
            // The event is raised on every assignment, even when the value does not change.
            updateRequired = value;
            OnUpdateStateChanged(EventArgs.Empty);
            }
         get {return updateRequired ;}
         }
      private void OnUpdateStateChanged(EventArgs e)
         {
         if (UpdateStateChanged != null)
            UpdateStateChanged(this,e);
         }
      public void RefreshFields()
         {
         // Writes the backing field directly, so clearing the flag here raises no StateChanged.
         updateRequired = false;
         for (int i = _hashList.Count - 1; i >= 0; i--)
            {
            _hashList[i].MarkUpToDate();
            }
         }
      public void Reset()
			{
         Release(true);
         GC.SuppressFinalize(this);
			}
      /// <summary>
      /// With disposing false nothing happens. Otherwise every StateChanged listener is removed,
      /// each held field is disposed and both lists are emptied, leaving the collection usable but
      /// empty.
      /// </summary>
      public void Release(bool disposing)
			{
         Delegate[] delegateList;
         if (!disposing)
            return;
         if (UpdateStateChanged != null)
				{
				// A copy of the invocation list is walked, so removing handlers inside the loop
				// does not change the array being iterated.
				delegateList = UpdateStateChanged.GetInvocationList();
				for (int i=0;i<delegateList.Length;i++)
					{
					EventHandler handler = (EventHandler)delegateList[i];
					StateChanged -= handler;
					}
				}
         foreach(DataField df in _hashList)
			{
			df.Dispose();
         }
		_hashList.Clear();
		_NameList.Clear();
			}

      public DataFieldCollection() { _hashList = new List<DataField>();
                                     _NameList = new List<DataField>();
                                    }
      /// <summary>
      /// The index is into name order, so after SortLists this[0] is the field whose Name sorts
      /// first.
      /// </summary>
      public DataField this[int index]
         {  
         get
            {
            return _NameList[index];
            }
         }

      /// <summary>
      /// Returns the field actually held: an already stored field that is the same object as the
      /// argument or has the same Name, or else the argument itself after it has been added.
      /// </summary>
      public DataField AddField(DataField field)
         {
			int count  =_NameList.Count,
				index  =0,
				last   =count,
				current=0;
			int hashCode = field.HashCode;
			// Lower-bound search that ends with index at the first entry whose HashCode is not
			// less than hashCode. With hashes 3,5,5,9 and hashCode 5, current is 2 (last=2), then
			// 1 (last=1), then 0 (index=1), so it ends at index 1.
			while (index < last)
				{
				current = (index+((last-index)/2));
				if (_hashList[current].HashCode < hashCode)
					{
					index = (current +1);
					}
				else
					{
					last = current;
					}
				}
			if ((index < count) && (_hashList[index].HashCode == hashCode))
				{
            DataField result = TestField(index, field);
            if (result != null)
               return result;
            int i = index - 1;
				while ((i >= 0) && (_hashList[i].HashCode == hashCode))
					{
                int saved_i=i--;
                result = TestField(saved_i, field);
                if (result != null)
                   return result;
               }
            i = index + 1;

				// Distinct names can share a hash, so the rest of the run of equal HashCode values
				// is checked by Name.
				while ((i < count) && (_hashList[i].HashCode == hashCode))
					{
                int candidateIndex=i++;
                result = TestField(candidateIndex, field);
                if (result != null)
                    return result;
					}

				}
         // Inserting at index keeps hash order; SortLists still runs afterwards and also places
         // the appended _NameList entry by name.
         if (index == count)
            {
            _hashList.Add(field);
            }
         else
            {
            _hashList.Insert(index, field);
            }
         _NameList.Add(field);
         SortLists();
         return field;
			}

      /// <summary>
      /// Returns the held field whose Name equals key, or null. The key's GetHashCode() is compared
      /// with the stored HashCode values, so a field is found only when those agree. An empty
      /// collection gives null because the loop and the range check both fail.
      /// </summary>
      public DataField FindByName(string key)
		{
			int count   =_NameList.Count,
				index   =0,
				last    =count;
			int hashCode = key.GetHashCode();
			while (index < last)
			{
				int middle;
				middle = (index +((last-index)/2));
				if (hashCode <= _hashList[middle].HashCode)
				{
					last = middle;
				}
				else
				{
					index = (middle +1);
				}
			}
			if ((index < count) && (hashCode == _hashList[index].HashCode))
			{
				if (_hashList[index].Name == key)
				{
					return _hashList[index];
				}
				else
				{
					// Neighbours with the same HashCode are scanned in both directions; string ==
					// compares by value.
					int arrayIndex = (index-1);

					while ((arrayIndex >= 0) && (_hashList[arrayIndex].HashCode == _hashList[index].HashCode))
					{
						if (_hashList[arrayIndex].Name == key)
						{
							return _hashList[arrayIndex];
						}
						arrayIndex--;
					}

					arrayIndex = index+1;

					while ((arrayIndex < count) && (_hashList[arrayIndex].HashCode == _hashList[index].HashCode))
					{
						if (_hashList[arrayIndex].Name == key)
						{
							return _hashList[arrayIndex];
						}
						arrayIndex++;
					}

				}
			}
			return null;
         }

      /// <summary>
      /// Uses the same search as FindByName. The matching field is removed from both lists and
      /// returned, or null comes back when nothing matches.
      /// </summary>
      public DataField RemoveByName(string key)
		{
			int count   =_NameList.Count,
				index   =0,
				last    =count;
			int hashCode = key.GetHashCode();
			while (index < last)
				{
				int middle;
				middle = (index + ((last-index)/2));
				if (hashCode <= _hashList[middle].HashCode)
					last = middle;
				else
					index = middle+1;
				}
			if ((index < count) && (_hashList[index].HashCode == hashCode))
			{
			    DataField next  = _hashList[index];
				if (_hashList[index].Name == key)
				{
					 _hashList.RemoveAt(index);
					// _NameList is searched by object rather than by position because its order
					// differs from _hashList.
					_NameList.Remove(next);
					return next;
				}
				else
				{
					int arrayIndex = index-1;

					while ((arrayIndex >= 0) && (_hashList[arrayIndex].HashCode == hashCode))
					{
						next = _hashList[arrayIndex];
						if (_hashList[arrayIndex].Name == key)
						{
							_hashList.RemoveAt(arrayIndex);
							_NameList.Remove(next)  ;
							return next;
						}
						arrayIndex--;
					}
					arrayIndex = index+1;

					while ((arrayIndex < count) && (_hashList[arrayIndex].HashCode == hashCode))
					{
						next = _hashList[arrayIndex];
						if (_hashList[arrayIndex].Name == key)
							{
							_hashList.RemoveAt(arrayIndex);
                     _NameList.Remove(next)  ;
                     return next;
							}
						arrayIndex++;
					}

				    }
			    }
		    return null;
         }
      /// <summary>
      /// Returns the stored entry at index when it is the same object as field or has the same
      /// Name, otherwise null. This lets AddField return an existing field instead of adding a
      /// duplicate by name.
      /// </summary>
      private DataField TestField(int index, DataField field)
         {
         DataField result = null;
         result = _hashList[index];
         if (result == field)
            return result;
         bool sameName = (result.Name == field.Name);
         if (sameName == false)
            return null;
         return result;
         }
      /// <summary>
      /// Returns false without reading when schemaNameSpace differs from the resolved string.
      /// Otherwise it reads the DataFields value and maps it to a DataFieldSource. Only
      /// TemplateField, FormattedTextField and Explicit build a field and fill it from the reader;
      /// Unknown, DesignDataField or a failed parse add nothing and still return true.
      /// </summary>
      public bool Import(MlReader reader,string schemaNameSpace)
         {
         string xmlFaultTypes;
         DataFieldSource faultSource;
         DataField nextGroup = null;

         if (schemaNameSpace != StringResolver.GetString(122141))
            return false;

         xmlFaultTypes = reader.GetXmlArray("DataFields");
         if (DataFieldSourceClass.TryParse(xmlFaultTypes, out faultSource))
             {
             switch (faultSource)
                 {
                 case DataFieldSource.Unknown    : break;
                 case DataFieldSource.DesignDataField : break;
                 case DataFieldSource.TemplateField : 
                     nextGroup = new DataFields.TemplateField();
                     reader.ReadObjectData((DataFields.TemplateField)nextGroup,schemaNameSpace);
                     break;
                 case DataFieldSource.FormattedTextField : 
                     nextGroup = new DataFields.FormattedTextField();
                     reader.ReadObjectData((DataFields.FormattedTextField)nextGroup,schemaNameSpace);
                     break;
                 case DataFieldSource.Explicit       : 
                     nextGroup = new DataFields.ExplicitDataField();
                     reader.ReadObjectData((DataFields.ExplicitDataField)nextGroup,schemaNameSpace);
                     break;
                 }
             }

         if (nextGroup == null)
             return true;

         // The handler is attached before AddField. AddField's return value is ignored, so when a
         // same-named field is already held, that held field stays and the new instance is not
         // stored.
         nextGroup.StateChanged += new EventHandler(faultGroup_UpdateStateChanged);
         AddField(nextGroup)                                                          ;
         return true  ;
         }
      /// <summary>
      /// Forwards any field change to UpdateRequired, whose setter raises the collection's
      /// StateChanged.
      /// </summary>
      void faultGroup_UpdateStateChanged(object sender, EventArgs e)
          {
          UpdateRequired = true;
          }
      /// <summary>
      /// Fields are written in _NameList order, which is name order after SortLists.
      /// </summary>
      public void WriteXml(System.Xml.XmlWriter w)
         {
         w.WriteStartElement("DataFields")  ;
         foreach(DataField field in _NameList)
            {
            field.WriteXml(w);
            }
         w.WriteEndElement();
         }
      /// <summary>
      /// Yields the same name-ordered sequence as foreach over the collection.
      /// </summary>
      public IEnumerator<DataField> Enumerate()
         {
         return _NameList.GetEnumerator();
         }
      System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
         {
         return _NameList.GetEnumerator();
         }
      IEnumerator<DataField> IEnumerable<DataField>.GetEnumerator()
         {
         return _NameList.GetEnumerator();
         }

      public int Count
         {
         get { 
             return _NameList.Count;
             }
         }
      /// <summary>
      /// Removes the field at index in name order; an index out of range is ignored. Entries in
      /// _hashList are then located through name.GetHashCode() and removed where their Name matches
      /// within the run of equal HashCode values.
      /// </summary>
      public void RemoveAt(int index)
		{
         if (index < 0 || index >= _NameList.Count)
            return;

         DataField    removeField                                ;
         removeField     = _NameList[index]                      ;
         _NameList.RemoveAt(index)                               ;
         string name  ;

			int count           =_hashList.Count, 
                first          =0        ,
				last               =count,
				current            =0;

			int hashCode;
			name = removeField.Name;
			hashCode = name.GetHashCode();
			while (first < last)
				{
				current = (first+((last-first)/2));
				if (_hashList[current].HashCode < hashCode)
				   {
                   first = (current +1);
                   }
				else
				   {
                   last = current;
                   }
				}
			if ((first < count) && (_hashList[first].HashCode == hashCode))
				{
				if (_hashList[first].Name == name)
				   {
				   _hashList.RemoveAt(first);
				   }
                int arrayIndex = first-1;
				while ((arrayIndex >= 0) && (_hashList[arrayIndex].HashCode == hashCode))
				   {
					if (_hashList[arrayIndex].Name == name)
					   {
					   _hashList.RemoveAt(arrayIndex);
					   }
					arrayIndex--;
					}

				arrayIndex = first+1;

				while ((arrayIndex < _hashList.Count) && (_hashList[arrayIndex].HashCode == hashCode))
					{
					if (_hashList[arrayIndex].Name == name)
						{
						_hashList.RemoveAt(arrayIndex);
						}
					arrayIndex++;
					}
				}
			}
      /// <summary>
      /// Returns false for a null Name or when no field of that name is held. The held field is
      /// taken out of both lists.
      /// </summary>
      public bool ReplaceField(DataField field)
		{
         if (field.Name == null)
            return false;

			int count           =_NameList.Count, 
                first          =0,
				last            =count,
				current            =0;


			int hashCode;
			string name = field.Name;
			hashCode = name.GetHashCode();
			while (first < last)
				{
				current = (first+((last-first)/2));
				if (_hashList[current].HashCode < hashCode)
				   {
                   first = (current +1);
                   }
				else
				   {
                   last = current;
                   }
				}
			if ((first < count) && (_hashList[first].HashCode == hashCode))
				{
				if (_hashList[first].Name == name)
				   {
                   // _NameList is updated first, while _hashList[first] still refers to the held
                   // field.
                   _NameList.Remove(_hashList[first]);
				   _hashList.RemoveAt(first);
				   return true;
				   }
				else
				   {
                   int arrayIndex = first-1;
				   while ((arrayIndex >= 0) && (_hashList[arrayIndex].HashCode == hashCode))
				      {
						if (_hashList[arrayIndex].Name == name)
						   {
                           _NameList.Remove(_hashList[arrayIndex]);
						   _hashList.RemoveAt(arrayIndex);
						   return true;
						   }
						arrayIndex--;
					}

					arrayIndex = first+1;

					while ((arrayIndex < count) && (_hashList[arrayIndex].HashCode == hashCode))
					{
						if (_hashList[arrayIndex].Name == name)
							{
                            _NameList.Remove(_hashList[arrayIndex]);
							_hashList.RemoveAt(arrayIndex);
							return true;
							}
						arrayIndex++;
					}

				}
				}
            return false;
			}

      /// <summary>
      /// Empties both lists without disposing fields or detaching listeners, unlike Release(true).
      /// </summary>
      public void Clear()
         {
		 _hashList.Clear();
	     _NameList.Clear();
         }
      /// <summary>
      /// The action runs over fields in name order.
      /// </summary>
      public void ForEach(Action<DataField> action)
         {
         _NameList.ForEach(action);
         }

      /// <summary>
      /// List.Sort is not stable, so entries with equal HashCode or equal Name may change their
      /// relative order on each call, including the call made after every AddField.
      /// </summary>
      public void SortLists()
         {
         _hashList.Sort(CompareByHashCode);
         _NameList.Sort(CompareByName    );
         }
      int CompareByHashCode(DataField field1,DataField field2)
          {
          return(field1.HashCode.CompareTo(field2.HashCode));
          }
      int CompareByName(DataField field1,DataField field2)
          {
          // String.CompareTo uses a culture-sensitive comparison, so name order follows the
          // current culture.
          return(field1.Name.CompareTo(field2.Name));
          }

      }
   }
