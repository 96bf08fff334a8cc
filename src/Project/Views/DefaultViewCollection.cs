/*
 * Holds an ordered list of DefaultView objects, loads and saves it in binary project form or XML,
 * and rolls each view's state up into one UpdateRequired flag. Every view added by Read, ReadView,
 * Add or Insert is hooked to a handler that sets this flag. The flag raises StateChanged only when
 * its value flips. Structural edits raise ViewsChanged and then set the flag, and Reset(true)
 * strips outside subscribers and closes every view.
 */
using System;
using System.Collections.Generic;

using EVRALIX.Serialization;
using EVRALIX.Xml;

namespace EVRALIX.Project.Views;

internal sealed class DefaultViewCollection : IDSISerializer
{
    public event EventHandler StateChanged;

    public event EventHandler ViewsChanged;

    private static readonly short FILEVER = (short)ResourceArrays.GetInt32Element(5);

    private List<DefaultView> views;

    private bool updateRequired;

    #region IDSISerializer Members

    public void Read(ProjectReader a)
    {
        short _ = a.ReadVersion();
        this.views = a.ReadList<DefaultView>();
        // Loaded views are hooked here without raising either event, so loading leaves
        // UpdateRequired as it was.
        foreach (DefaultView v in this.views)
        {
            v.StateChanged += new EventHandler(this.DefaultView_UpdateStateChanged);
        }
    }

    public int Write(ProjectWriter a)
    {
        int _ = 0;
        a.WriteVersion(FILEVER);
        _ += a.WriteList<DefaultView>(this.views);
        return _ + 2;
    }

    private void OnUpdateStateChanged(EventArgs e)
    {
        if (!(this.StateChanged is null))
        {
            (this.StateChanged)(this, e);
        }
    }

    private void OnCollectionChanged(EventArgs e)
    {
        if (!(this.ViewsChanged is null))
        {
            (this.ViewsChanged)(this, e);
        }
    }
    #endregion

    public bool UpdateRequired
    {
        get
        {
            return this.updateRequired;
        }

        set
        {
            // Equal values are ignored, so repeated true assignments from several views raise
            // StateChanged only once.
            if (this.updateRequired != value)
            {
                this.updateRequired = value;
                this.OnUpdateStateChanged(EventArgs.Empty);
            }
        }
    }

    public void Initialize()
    {
        // The field is set directly, so clearing it here raises no StateChanged; the views are
        // then walked from last to first.
        this.updateRequired = false;
        int _ = this.views.Count - 1;
        while (_ >= 0)
        {
            this.views[_].MarkUpdateRequired();
            _--;
        }
    }

    public DefaultViewCollection()
    {
        this.views = new List<DefaultView>();
        this.Initialize();
    }

    public void ResetAndNotify()
    {
        this.Reset(true);
        GC.SuppressFinalize(this);
    }

    public void Reset(bool a)
    {
        // With false nothing happens: subscribers stay attached and no view is closed.
        if (!a)
        {
            return;
        }

        EventHandler _ = this.StateChanged;
        if (!(_ is null))
        {
            // GetInvocationList returns an array copy, so unsubscribing inside the loop does not
            // disturb the walk.
            Delegate[] __ = (_).GetInvocationList();
            int y = 0;
            while (y < __.Length)
            {
                EventHandler ___ = (EventHandler)__[y];
                this.StateChanged -= ___;
                y += 1;
            }
        }

        if (!(this.ViewsChanged is null))
        {
            Delegate[] __ = (this.ViewsChanged).GetInvocationList();
            int y = 0;
            while (y < __.Length)
            {
                EventHandler ____ = (EventHandler)__[y];
                this.ViewsChanged -= ____;
                y += 1;
            }
        }

        // The views keep their own subscriptions to this collection; only the collection's outside
        // listeners were removed above.
        List<DefaultView>.Enumerator _____ = this.views.GetEnumerator();
        try
        {
            while (_____.MoveNext())
            {
                _____.Current.CloseView();
            }
        }
        finally
        {
            _____.Dispose();
        }
    }

    public DefaultView this[int index]
    {
        get
        {
            return this.views[index];
        }
    }

    public void ReadView(MlReader a, string d)
    {
        DefaultView _ = a.ReadClassData<DefaultView>(d);
        _.StateChanged += new EventHandler(this.DefaultView_UpdateStateChanged);
        this.views.Add(_);
    }

    private void DefaultView_UpdateStateChanged(object sender, EventArgs e)
    {
        // Only a true state propagates; a view going back to false never clears the collection's
        // flag.
        if (((DefaultView)sender).UpdateRequired)
        {
            this.UpdateRequired = true;
        }
    }

    public void WriteViews(System.Xml.XmlWriter a)
    {
        int _ = this.views.Count;
        int __ = 0;
        while (__ < _)
        {
            this.views[__].WriteXml(a);
            __ += 1;
        }
    }

    public int Capacity
    {
        get
        {
            return this.views.Capacity;
        }

        set
        {
            this.views.Capacity = value;
        }
    }

    public int Count
    {
        get
        {
            return this.views.Count;
        }
    }

    public void Add(DefaultView a)
    {
        this.Add(a, true);
    }

    /// <summary>
    /// Passing false for d hooks the view silently: no ViewsChanged and no change to
    /// UpdateRequired.
    /// </summary>
    public void Add(DefaultView a, bool d)
    {
        List<DefaultView> _ = this.views;
        DefaultView __ = a;
        _.Add(__);
        a.StateChanged += new EventHandler(this.DefaultView_UpdateStateChanged);
        if (d)
        {
            // ViewsChanged fires before the flag is set, so its handlers still see the previous
            // UpdateRequired value.
            this.OnCollectionChanged(EventArgs.Empty);
            this.UpdateRequired = true;
        }
    }

    public bool Remove(DefaultView a)
    {
        // Unhooking and both notifications run whatever Remove returned, including when the view
        // was not in the list.
        bool _ = this.views.Remove(a);
        a.StateChanged -= this.DefaultView_UpdateStateChanged;
        this.OnCollectionChanged(EventArgs.Empty);
        this.UpdateRequired = true;
        return _;
    }

    public void RemoveAt(int a)
    {
        // The view is fetched before removal so it can be unhooked afterwards; a bad index throws
        // here before anything changes.
        DefaultView _ = this.views[a];
        this.views.RemoveAt(a);
        _.StateChanged -= this.DefaultView_UpdateStateChanged;
        this.OnCollectionChanged(EventArgs.Empty);
        this.UpdateRequired = true;
    }

    public DefaultView FindByName(string a)
    {
        // Searches from the end, so with duplicate names the later view wins; the comparison is
        // exact, and no match returns null.
        int _ = this.views.Count - 1;
        while (_ >= 0)
        {
            if (this.views[_].Name.Equals(a))
            {
                return this.views[_];
            }

            _ -= 1;
        }

        return null;
    }

    public int IndexOf(DefaultView a)
    {
        return this.views.IndexOf(a);
    }

    public void Insert(int a, DefaultView d)
    {
        this.views.Insert(a, d);
        d.StateChanged += new EventHandler(this.DefaultView_UpdateStateChanged);
        this.OnCollectionChanged(EventArgs.Empty);
        this.UpdateRequired = true;
    }
}
