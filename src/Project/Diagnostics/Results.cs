/*
 * Holds diagnostic results. StatusItem pairs a set of indices with a colour and status, and raises
 * an appearance or association to that status when the index is in the set and the target's
 * current status is lower. DiagnosticProcedureCollection keeps procedures ordered by ID so that
 * Add and FindById can binary search. It disposes procedures that are replaced or released, and
 * serializes them after a version number. procedure_SuspectsCalculated passes its arguments on
 * through SuspectsChangedEvent. TestSteps records a test's ID and name hash with a sorted list of
 * detection steps that starts empty.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using EVRALIX.Collections;
using EVRALIX.Project.Overlays;
using EVRALIX.Project.Tests;
using EVRALIX.Project.Types;
using EVRALIX.Serialization;

namespace EVRALIX.Project.Diagnostics
{
  public class StatusItem
  {

    public SortedIntList StatusList { get; }

    public Color StatusColor { get; }

    public ObjectStatus Status { get; }

    public StatusItem( SortedIntList items, Color color, ObjectStatus status )
    {
      StatusList = items;
      StatusColor = color;
      Status = status;
    }

    /// <summary>
    /// Uses &lt;= so an item with equal status still repaints the foreground colour; a lower status
    /// on the appearance is raised to this item's.
    /// </summary>
    public void ApplyAppearance( ObjectAppearance appearance, int index )
    {
      if ( StatusList.Contains( index ) && appearance.ObjectStatus <= Status )
      {
        appearance.ObjectStatus = Status;
        appearance.ForegroundColor = StatusColor;
      }
    }

    public bool ApplyAssociation( Association association, int index )
    {
      // Strict < unlike ApplyAppearance: an association already at this status keeps its fill
      // colour and the call returns false, so the caller learns whether anything changed.
      if ( StatusList.Contains( index ) && association.ObjectStatus < Status )
      {
        association.ObjectStatus = Status;
        association.FillColor = StatusColor;
        return true;
      }
      return false;
    }

  }

  public class DiagnosticProcedureCollection : IDSISerializer, IDisposable, IEnumerable<DiagnosticProcedure>
  {

    public event EventHandler SuspectsChangedEvent;

    /// <summary>
    /// Add keeps this in ascending ID order, and both binary searches rely on it; the indexer
    /// setter, the List property and Read do not enforce that order.
    /// </summary>
    List<DiagnosticProcedure> _list;

    #region IDisposable Members

    public void Dispose() 
    { 
      ReleaseProcedures( true ); 
      GC.SuppressFinalize( this ); 
    }

    /// <summary>
    /// Only removes subscribers when finalizing is true; in either case every procedure is disposed
    /// and the list emptied, leaving an empty collection that can still be used.
    /// </summary>
    public void ReleaseProcedures( bool finalizing )
    {
      if ( finalizing && SuspectsChangedEvent != null )
      {
        // Copying the invocation list first lets the loop remove handlers without altering what it
        // walks.
        Delegate[] delegates = SuspectsChangedEvent.GetInvocationList();

        for ( int index = 0; index < delegates.Length; index++ )
        {
          EventHandler eh = (EventHandler)delegates[ index ];
          SuspectsChangedEvent -= eh;
        }
      }

      foreach ( DiagnosticProcedure procedure in _list )
        procedure.Dispose();

      _list.Clear();
    }

    protected virtual void OnSuspectschanged( object sender, EventArgs e )
    {
      if ( SuspectsChangedEvent != null )
        SuspectsChangedEvent( sender, e );
    }

    #endregion

    private void procedure_SuspectsCalculated( object sender, EventArgs e )
    {
      this.OnSuspectschanged( sender, e );
    }

    /// <summary>
    /// Written ahead of the list by Write; Read skips it without checking it.
    /// </summary>
    static readonly short FILEVER = 5;

    public DiagnosticProcedureCollection()
    {
      _list = new List<DiagnosticProcedure>();
    }

    public int Count
    {
      get { return _list.Count; }
    }

    /// <summary>
    /// Despite the name, this adds the item, keeping the list sorted by ID; it returns true only
    /// when a new entry was inserted. A null item returns false.
    /// </summary>
    /// <summary>Inserts the procedure in ID order; one with the same ID is replaced.</summary>
    public bool Add( DiagnosticProcedure item )
    {
      // this is some sort of insertion sort

      if ( item == null )
        return false;

      // Lower-bound binary search: with IDs [2,5,9] and itemID 7, mid=1 sets first=2, then mid=2
      // sets last=2, so the item goes before 9; itemID 5 ends at the match at 1; itemID 12 gives
      // first == count and an append.
      int first = 0;
      int count = _list.Count;
      int last = count;
      int itemID = item.ID;

      while ( first < last )
      {
        // divide segment in two
        int mid = first + ( last - first ) / 2;
        if ( _list[ mid ].ID < itemID )
          first = mid + 1;
        else
          last = mid;
      }

      // check duplicates
      if ( first < count && _list[ first ].ID == itemID )
      {
        // A different object with the same ID replaces the old one, which is then disposed;
        // re-adding the same instance changes nothing. Both return false because no entry was
        // added.
        if ( _list[ first ] != item )
        {
          DiagnosticProcedure old = _list[ first ];
          _list[ first ] = item;
          old.Dispose();
        }
        return false;
      }

      // add to the list
      if ( first == count )
        _list.Add( item );
      else
        _list.Insert( first, item );

      // good job!
      return true;
    }

    public DiagnosticProcedure this[ int index ]
    {
      get { return _list[ index ]; }
      // Ignores null and the same instance; unlike Add, it neither disposes the replaced procedure
      // nor checks ID order.
      set
      {
        DiagnosticProcedure old = _list[ index ];
        if ( value == null || old == value )
          return;
        _list[ index ] = value;
      }
    }

    /// <summary>
    /// Same lower-bound search as Add; returns null when the ID is absent or the list is empty.
    /// </summary>
    public DiagnosticProcedure FindById( int procedureID )
    {
      int first = 0;
      int count = Count;
      int last = count;

      while ( first < last )
      {
        // divide segment in two
        int mid = first + ( last - first ) / 2;
        if ( _list[ mid ].ID < procedureID )
          first = mid + 1;
        else
          last = mid;
      }

      // check duplicates
      if ( first < count && _list[ first ].ID == procedureID )
        return _list[ first ];
      return null;
    }

    /// <summary>
    /// Find a Diagnostic Procedure
    /// </summary>
    /// <param name="predicate">predicate used to search for a procedure</param>
    public DiagnosticProcedure Find(Predicate<DiagnosticProcedure> predicate)
    {
      return _list.Find(predicate);
    }

    /// <summary>
    /// FindFirst, Find(int) and getDiagnosticProcedure only forward to Find and FindById.
    /// </summary>
    public DiagnosticProcedure FindFirst(Predicate<DiagnosticProcedure> predicate) => Find(predicate);
    public DiagnosticProcedure Find(int procedureID) => FindById(procedureID);
    public DiagnosticProcedure getDiagnosticProcedure(int procedureID) => FindById(procedureID);
    /// <summary>
    /// Returns the backing list itself, so changes made through it skip Add's ordering and
    /// disposal.
    /// </summary>
    public List<DiagnosticProcedure> List => _list;
    public bool Exists(Predicate<DiagnosticProcedure> predicate) => _list.Exists(predicate);

    /// <summary>
    /// Apply an action for every DiagnosticProcedure
    /// </summary>
    /// <param name="sortedAction">the action to apply for every DiagnosticProcedure</param>
    public void ForEach(Action<DiagnosticProcedure> sortedAction)
    {
      _list.ForEach(sortedAction);
    }

    #region IDSISerializer Members

    public void Read( ProjectReader reader )
    {
      // Discards the stored version and replaces _list outright with the list read.
      reader.ReadInt16();
      _list = reader.ReadList<DiagnosticProcedure>();
    }

    public int Write( ProjectWriter writer )
    {
      writer.Write( FILEVER );
      int byteCount = writer.WriteList<DiagnosticProcedure>( _list );
      // Byte total is the 2-byte version plus what WriteList reports.
      return sizeof( short ) + byteCount;
    }

    #endregion

    #region IEnumerable<DiagnosticProcedure> Members

    /// <summary>
    /// Same list enumerator the interface members return, under a public name.
    /// </summary>
    public IEnumerator<DiagnosticProcedure> GetProcedureEnumerator()
    {
      return _list.GetEnumerator();
    }

    IEnumerator<DiagnosticProcedure> IEnumerable<DiagnosticProcedure>.GetEnumerator()
    {
      return _list.GetEnumerator();
    }

    #endregion

    #region IEnumerable Members

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
      return _list.GetEnumerator();
    }

    #endregion

  }

  /// <summary>
  /// Stores a test's ID and name hash rather than the Test, with detection steps kept in a
  /// SortedIntList.
  /// </summary>
  internal class TestSteps
  {

    public TestSteps( Test test )
    {
      TestID = test.ID;
      NameHashCode = test.Name.GetHashCode();
      DetectionSteps = new SortedIntList();
    }

    public int TestID { get; private set; }
    public int NameHashCode { get; private set; }

    public SortedIntList DetectionSteps { get; private set; }

  }
}
