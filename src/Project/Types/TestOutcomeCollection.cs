namespace EVRALIX.Project.Types;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Serialization;
using System.Collections;
using System.Collections.Generic;

/// <summary> A collection of outcomes for a test case. </summary>
public class TestOutcomeCollection : IDSISerializer, IEnumerable<TestOutcome>, IEnumerable, IDSIEmbeddedSerializer
{
   /// <summary> The outcomes, kept in ID order. </summary>
   public List<TestOutcome> _list;

   /// <summary>
   /// Gets the number of outcomes.
   /// </summary>
   public int Count => this._list.Count;

   /// <summary>
   /// A flag indicating outcomes exist for the test case
   /// </summary>
   public bool HasOutcomes => this._list.Count > 0;

   /// <summary>
   /// A flag indicating that the procedure has steps with multiple failure outcomes
   /// </summary>
   public bool HasMultipleFailureOutcomes
   {
      get
      {
         int failures = 0;

         foreach (TestOutcome to in _list)
         {
            if (!to.IsPass)
               failures++;
         }

         // This is true only when at least two outcomes are non-pass. A single failure outcome
         // gives false.
         return failures > 1;
      }
   }

   /// <summary>
   /// Adds the specified outcome in ID order, unless an outcome with its ID is already present.
   /// </summary>
   /// <param name="newOutcome">The new outcome.</param>
   public void InsertSorted( TestOutcome newOutcome )
   {
      int lo = 0;
      int hi = this.Count;
      int newOutcomeID = newOutcome.ID;

      // This is a lower-bound search. It ends with lo at the first outcome whose ID is not less
      // than the new ID, or at Count if there is none. It only works if _list is already in ID
      // order.
      while ( lo < hi )
      {
         // Computing mid this way keeps lo + hi from overflowing int, and mid always stays below
         // hi, so this[mid] is in range.
         int mid = lo + (hi - lo)/2;

         if ( this[mid].ID < newOutcomeID )
         {
            lo = mid + 1;
         }
         else
         {
            hi = mid;
         }
      }

      //an outcome with this ID is already present
      if ( lo < Count && this[lo].ID == newOutcomeID )
      {
         // Duplicate IDs are dropped without notice, so the first outcome added for an ID is the
         // one that stays.
         return;
      }

      //Check to see if it's at the end of the list
      if ( lo == Count )
         this._list.Add( newOutcome );
      else
         this._list.Insert( lo, newOutcome );
   }

   /// <summary> Gets all failure outcomes in this collection. </summary>
   public List<TestOutcome> GetFailures()
   {
      List<TestOutcome> failedOutcomes = new List<TestOutcome>();

      foreach ( TestOutcome to in _list )
      {
         if ( to.IsPass )
            continue;

         failedOutcomes.Add( to );
      }

      return failedOutcomes;
   }

   /// <summary>
   /// Gets the first failure.
   /// </summary>
   public TestOutcome FirstFailure()
   {
      foreach ( TestOutcome to in _list )
      {
         if ( to.IsPass )
            continue;

         return to;
      }

      // Returns null when the list is empty or every outcome passes.
      return null;
   }

   /// <summary>
   /// Gets the outcome with the given name, or the first failure when no name is given.
   /// </summary>
   /// <param name="withName">The with name.</param>
   public TestOutcome FindOutcome( string withName )
   {
      // A null or empty name means "first failure", the same as FirstFailure, so a lookup by an
      // empty name never matches an outcome whose Name is empty.
      if ( string.IsNullOrEmpty( withName ) )
      {
         //get the first failure
         foreach ( TestOutcome to in _list )
         {
            if ( to.IsPass )
               continue;

            return to;
         }
      }
      else
      {
         foreach ( TestOutcome to in _list )
         {
            if ( to.Name == withName )
               return to;
         }
      }

      return null;
   }

   /// <summary>
   /// Gets the first pass outcome.
   /// </summary>
   public TestOutcome FirstPass()
   {
      foreach ( TestOutcome to in _list )
      {
         if ( !to.IsPass )
            continue;

         return to;
      }

      // Returns null when the list is empty or no outcome passes.
      return null;
   }

   /// <summary>
   /// Initializes a new instance of the <see cref="TestOutcomeCollection"/> class.
   /// </summary>
   public TestOutcomeCollection()
   {
      _list = new List<TestOutcome>();
   }

   /// <summary>
   /// Gets the <see cref="TestOutcome"/> at the specified index.
   /// </summary>
   /// <value>
   /// The <see cref="TestOutcome"/>.
   /// </value>
   /// <param name="index">The index.</param>
   public TestOutcome this[int index]
   {
      get => _list[index];
   }

   /// <summary>
   /// Gets the outcome with the given ID.
   /// </summary>
   /// <param name="index">The ID.</param>
   public TestOutcome FindById( int index )
   {
      // This is a linear scan that ignores the ID ordering. It returns the first match, or null
      // when the ID is absent.
      TestOutcome outcome = null;

      foreach ( TestOutcome to in _list )
      {
         if ( to.ID == index )
         {
            outcome = to;
            break;
         }
      }

      return outcome;
   }

   public List<TestOutcome> InnerList => _list;
   public TestOutcome GetPassOutcome() => FirstPass();
   public TestOutcome FindFailOutcome( string name ) => FindOutcome( name );
   public TestOutcome GetOutcome( string name ) => FindOutcome( name );
   public string Find( int id ) => GetOutcomeName( id );
   public TestOutcome GetOutcomeByValue( int id ) => FindById( id );
   public TestOutcome GetById( int id ) => FindById( id );
   public TestOutcome GetItem( int id ) => FindById( id );
   public TestOutcome GetItemByID( int id ) => FindById( id );

   private static readonly short FILEVER = 5;
   private static readonly short EmbeddedFILEVER = 5;

   #region IDSISerializer Members

   /// <summary>
   /// Reads the specified reader.
   /// </summary>
   /// <param name="reader">The reader.</param>
   public void Read( ProjectReader reader )
   {
      reader.ReadVersion();

      int count = reader.ReadInt32();

      for ( int i = 0; i < count; i++ )
      {
         //read each outcome
         _list.Add( reader.ReadObject<TestOutcome>() );
      }

      //sort the list so that we can do a binary search on it when we find one
      _list.Sort( delegate ( TestOutcome to1, TestOutcome to2 )
      {
         // The ordering is by ID alone. Read, LoadOutcomes and ReadEmbeddedFormat all sort with it
         // so InsertSorted can binary-search afterwards.
         return to1.ID.CompareTo( to2.ID );
      } );
   }

   /// <summary>
   /// Reads the specified reader.
   /// </summary>
   /// <param name="reader">The reader.</param>
   public void LoadOutcomes( ProjectReader reader )
   {
      // This replaces the list rather than appending to it, unlike Read and ReadEmbeddedFormat,
      // which add to whatever _list already holds.
      _list = reader.ReadList<TestOutcome>();

      //sort the list so that we can do a binary search on it when we find one
      _list.Sort( delegate ( TestOutcome to1, TestOutcome to2 )
      {
         return to1.ID.CompareTo( to2.ID );
      } );
   }

   /// <summary>
   /// Writes the specified writer.
   /// </summary>
   /// <param name="writer">The writer.</param>
   public int Write( ProjectWriter writer )
   {
      // Read calls ReadVersion but does not branch on the result, so this layout (version, count,
      // then each object) must match Read field for field.
      writer.WriteVersion( FILEVER );

      int count = this.Count;

      writer.Write( count );

      // The total starts at 50 before any outcome is counted, so an empty collection reports 50.
      int bytesWritten = 50;

      for ( int i = 0; i < count; i++ )
      {
         bytesWritten += writer.WriteObject( this[i] );
      }

      return bytesWritten;
   }

   public int WriteOutcomes( ProjectWriter writer )
   {
      return writer.WriteList<TestOutcome>( _list );
   }

   #endregion

   #region IDSIEmbeddedSerializer Members

   /// <summary>
   /// Reads the specified reader.
   /// </summary>
   /// <param name="reader">The reader.</param>
   public void ReadEmbeddedFormat( ProjectReader reader )
   {
      reader.ReadVersion();

      int count = reader.ReadInt32();

      for ( int i = 0; i < count; i++ )
      {
         //read each outcome
         _list.Add( reader.ReadEmbeddedObject<TestOutcome>() );
      }

      //sort the list so that we can do a binary search on it when we find one
      _list.Sort( delegate ( TestOutcome to1, TestOutcome to2 )
      {
         return to1.ID.CompareTo( to2.ID );
      } );
   }

   /// <summary>
   /// Writes the specified writer.
   /// </summary>
   /// <param name="writer">The writer.</param>
   public int WriteEmbeddedFormat( ProjectWriter writer )
   {
      writer.WriteVersion( EmbeddedFILEVER );

      int count = this.Count;

      writer.Write( count );

      int bytesWritten = 50;

      for ( int i = 0; i < count; i++ )
      {
         bytesWritten += writer.WriteEmbeddedObject( this[i] );
      }

      // The 50 is added again on top of a total that already began at 50, so an empty collection
      // reports 100 here.
      return 50 + bytesWritten;
   }

   #endregion

   /// <summary>
   /// Gets the name of the outcome.
   /// </summary>
   /// <param name="id">The id.</param>
   public string GetOutcomeName( int id )
   {
      foreach ( TestOutcome to in _list )
      {
         if ( to.ID == id )
            return to.Name;
      }

      // An unknown ID gives an empty string rather than null, so callers cannot tell it apart from
      // an outcome whose Name is empty.
      return string.Empty;
   }

   public void WriteXml( System.Xml.XmlWriter writer )
   {
      foreach ( TestOutcome to in _list )
      {
         // Each outcome writes its own element named "Outcome". No wrapping element is written
         // here, so the caller must supply the parent.
         to.WriteXml( writer, "Outcome" );
      }
   }
   #region IEnumerable<TestOutcome> Members

   /// <summary>
   /// Gets the enumerator.
   /// </summary>
   public IEnumerator<TestOutcome> GetEnumerator()
   {
      return _list.GetEnumerator();
   }

   #endregion

   #region IEnumerable Members

   /// <summary>
   /// Returns an enumerator that iterates through a collection.
   /// </summary>
   /// <returns>
   /// An <see cref="T:System.Collections.IEnumerator"/> object that can be used to iterate through the collection.
   /// </returns>
   IEnumerator IEnumerable.GetEnumerator()
   {
      return _list.GetEnumerator();
   }

   #endregion

   /// <summary>
   /// Rebuilds the outcomes from the procedure when they don't match.
   /// </summary>
   /// <param name="procedure">The procedure.</param>
   public void ImportProcedure( DiagnosticProcedure procedure )
   {
      //If the outcomes don't match we need to rebuild them
      if ( procedure.Outcomes.Count != this.Count )
      {
         // Rebuilding is decided by count alone. Outcomes whose count matches the procedure's are
         // kept, even if their IDs or names differ.
         while ( this.Count > 0 )
         {
            _list.RemoveAt( 0 );
         }

         foreach ( ProcedureOutcome po in procedure.Outcomes )
         {
            // Outcomes are added in the procedure's order and not sorted. InsertSorted assumes ID
            // order, so that only holds if the procedure lists its outcomes by ID.
            _list.Add( new TestOutcome( po ) );
         }
      }
   }
}
