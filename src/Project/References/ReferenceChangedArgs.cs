/*
 * Immutable event data for one change to a reference: the kind of change, the document and design
 * reference involved, and the old and new values as strings. The constructor sets every property,
 * and the private setters stop other classes from changing them.
 */
using System;

namespace EVRALIX.Project.References
{
  public class ReferenceChangedArgs : EventArgs
  {
    public ReferenceChangeType ChangeType { get; private set; }
    public DocumentReference Document { get; private set; }
    public DesignReference DesignReference { get; private set; }
    public string OldValue { get; private set; }
    public string NewValue { get; private set; }
    public ReferenceChangedArgs(ReferenceChangeType changeType, DocumentReference document, DesignReference designReference, string oldValue, string newValue)
    {
      ChangeType = changeType;
      Document = document;
      DesignReference = designReference;
      OldValue = oldValue;
      NewValue = newValue;
    }
  }
}
