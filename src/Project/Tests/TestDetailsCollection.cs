namespace EVRALIX.Project.Tests {
  using System;

  public sealed class TestDetailsCollection : System.Collections.Generic.IEnumerable<TestDetails> {

    static readonly Int16 FILEVER = 5;

    public event System.EventHandler StateChanged;
    void OnUpdateStateChanged(EventArgs e) { if(StateChanged != null) StateChanged(this,e); }

    /// <summary>
    /// True to force a repaint because of a state (e.g. someone's edits) change since the last draw.
    /// </summary>
    public bool UpdateRequired {
      get { return this.updateRequired; }
      set { 
        // Raises StateChanged only on a real change, so setting the same value twice notifies
        // once.
        if(updateRequired != value) {
          updateRequired=value;
          OnUpdateStateChanged(EventArgs.Empty);
        }
      }
    }

    System.Collections.Generic.List<TestDetails> list;

    bool updateRequired;


    #region Constructors

    public TestDetailsCollection() {
      list = new System.Collections.Generic.List<TestDetails>();
      Initialize();
    }

    #endregion


    public void Initialize() {
      updateRequired = false;
      for(int i = Count - 1; i >= 0; --i)
        list[i].Initialize();
    }

    public void ClearAll() {
      ClearItems(true);
      GC.SuppressFinalize(this);
    }

    public void ClearItems(bool wantDeleted) {
      if(!wantDeleted)
        return;
      // Detaches every outside listener so nothing is notified while the items are disposed.
      if(StateChanged != null) {
        foreach(Delegate del in StateChanged.GetInvocationList())
          StateChanged -= (EventHandler)del;
      }
      foreach(TestDetails td in list) {
        td.UpdateStateChangedEvent -= new EventHandler(TestDetails_UpdateStateChanged);
        td.Dispose();
      }
      list.Clear();
    }

    public TestDetails this[int index] { get { return list[index]; } }

    public void ReadItems(EVRALIX.Xml.MlReader r, string ele) {
      // Appended in read order rather than sorted; call SortById after reading if the file order
      // is not by ID.
      TestDetails d = r.ReadClassData<TestDetails>(ele);
      list.Add(d);
      d.UpdateStateChangedEvent += new EventHandler(TestDetails_UpdateStateChanged);
    }

    /// <summary>
    /// Passes on only a change to true; an item resetting its own flag never clears the
    /// collection's flag.
    /// </summary>
    void TestDetails_UpdateStateChanged(object sender,EventArgs e) {
      if(((TestDetails)sender).UpdateRequired)
        UpdateRequired = true;
    }

    /// <summary>
    /// Write all the TestDetails attached to this project.
    /// </summary>
    public void WriteItems(System.Xml.XmlWriter w,string ele,int childindent) {
      int tot = list.Count;
      for(int i=0; i<tot; ++i)
        list[i].WriteXmlEntity(w,ele,childindent);
    }


    /// <summary>
    /// Gets or sets the capacity of the list of TestDetails.
    /// </summary>
    public int Capacity {
      get { return list.Capacity; }
      set { list.Capacity=value; }
    }


    /// <summary>
    /// Returns the number of TestDetails in the project.
    /// </summary>
    public int Count { get { return list.Count; } }

    public void Add(TestDetails dtls) { InsertSorted(dtls,true); }

    public void InsertSorted(TestDetails dtls,bool checkDuplicate) {
      int i,p,q,t = Count;
      int key = dtls.ID;
      // Lower-bound binary search: ends with i at the first entry whose ID is not less than key,
      // or at Count when none is. With IDs 2,5,9 and key 5 it stops at 1; with key 10 it stops at
      // 3.
      for(i=0,p=0,q=t; i<q; ) {
        p = i + (q - i) / 2;
        TestDetails h = list[p]; 
        if(h.ID < key) { i = p + 1; continue; }
        q = p;  // because the lower band of the halves - stops at the collection's upper
      }
      if(i < t) { // it is within the range - or not
        // Only the very same instance at that slot is skipped; a different object with an equal ID
        // is still inserted before it. The checkDuplicate argument is never read.
        if(list[i] == dtls) return;
      }
      // Subscribe before inserting so the collection hears every change from a newly added item.
      dtls.UpdateStateChangedEvent += new EventHandler(TestDetails_UpdateStateChanged);
      if(i >= t) { list.Add(dtls); } else // outside the list 
        list.Insert(i,dtls); // in between them
    }



    public TestDetails GetById(int key) => FindById(key);
    public void SortByID() => SortById();
    public void ClearHashTable() => SortById();
    public void Clear() => RemoveAll();
    public void Release() => ClearAll();

    public TestDetails FindById(int key) {
      int i,p,q,t = Count;
      for(i=0,p=0,q=t; i<q; ) {
        p = i + (q - i) / 2;
        TestDetails h = list[p]; 
        if(h.ID < key) { i = p + 1; continue; }
        q = p;  // because the lower band of the halves - stops at the collection's upper
      }
      // The search only gives a position, so the ID there must still match; an empty list or a key
      // above every ID leaves i equal to Count.
      if(i<t && list[i].ID == key) {
        return list[i];
      }
      return null;
    }

    /// <summary>
    /// Remove this TestDetails from the list of TestDetailss in the project.
    /// </summary>
    public void RemoveAt(int pos) {
      TestDetails t = list[pos];
      list.RemoveAt(pos);
      t.UpdateStateChangedEvent -= new EventHandler(TestDetails_UpdateStateChanged);
      UpdateRequired=true;
    }


    /// <summary>
    /// Delete all the TestDetails in this collection.
    /// </summary>
    public void RemoveAll() {
      // Unlike ClearItems, the items are only unhooked and not disposed, and StateChanged keeps
      // its listeners.
      foreach (TestDetails td in list)
        td.UpdateStateChangedEvent -= new EventHandler(TestDetails_UpdateStateChanged);
      list.Clear();
      UpdateRequired=true;
    }

    /// <summary>
    /// Find a particular TestDetails, given its name.
    /// </summary>
    public TestDetails FindByName(string name) {
      // Scans from the end, so when names repeat the entry with the highest index wins. Comparison
      // is ordinal and case-sensitive.
      int tot = Count - 1;
      for(; tot>=0;--tot) {
        if(string.Equals(list[tot].Name,name))
          return list[tot];
      }
      return null;
    }


    /// <summary>
    /// Returns the position of a TestDetails in the list.
    /// </summary>
    public int IndexOf(TestDetails s) {
      return list.IndexOf(s);
    }

    /// <summary>
    /// Puts the item at the given index without comparing IDs, so the sorted order FindById and
    /// InsertSorted rely on is kept only by the caller.
    /// </summary>
    public void InsertAt(int i,TestDetails d) {
      list.Insert(i,d);
      d.UpdateStateChangedEvent += new EventHandler(TestDetails_UpdateStateChanged);
      UpdateRequired = true;
    }

    #region IEnumerable<TestDetailss> Members

    public System.Collections.Generic.IEnumerator<TestDetails> GetEnumerator() {
      return list.GetEnumerator();
    }

    #endregion

    #region IEnumerable Members

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
      return list.GetEnumerator();
    }

    #endregion

    /// <summary>
    /// Restores ID order after ReadItems or InsertAt so the binary searches in FindById and
    /// InsertSorted give correct results.
    /// </summary>
    public void SortById() {
      list.Sort(CompareByID);
    }

    int CompareByID(TestDetails t1,TestDetails t2) {
      int key=t1.ID;
      return key.CompareTo(t2.ID);
    }


  }

}
