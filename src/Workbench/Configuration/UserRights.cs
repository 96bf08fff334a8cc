/*
 * Holds one user's ID and set of security rights, tracks whether the record needs updating, and
 * answers permission queries. The constructor wires the collection's state and value-change
 * events, and SetTracking rewires them around a clear. Changes inside the collection therefore set
 * UpdateRequired and reach this object's own SecurityRightValueChanged subscribers. CreateDefault
 * builds one entry per value of six rights enums, and the admin factory fills those entries with
 * enum defaults taken through HasRight. Read and Write serialize the ID and then the collection.
 */
using System;
using EVRALIX.Project;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Serialization;
using EVRALIX.Project.Events;

namespace EVRALIX.Workbench.Configuration
{
   public class UserRights : IDSISerializer
   {
      /// <summary>
      /// Version stamp written ahead of the data in Write, taken from ResourceArrays when the class
      /// loads.
      /// </summary>
      private static readonly short FILEVER = (short)ResourceArrays.GetInt32Element(5);
      private int _userID;
      private bool _updateRequired;

      public event EventHandler UpdateStateChanged;

      private void OnUpdateStateChanged(EventArgs e)
      {
         if (UpdateStateChanged != null)
            UpdateStateChanged(this, e);
      }

      public event SecurityRightValueChangedHandler SecurityRightValueChanged;

      public int UserID 
      { 
         get
         {
            return _userID;
         }
         set
         {
            // Assigning the same ID returns early, so no flag or event fires; any other ID marks
            // the record as needing an update.
            if( _userID == value)
               return;
            _userID = value;
            UpdateRequired = true;
         }
      }

      public SecurityRightsCollection Rights
      { get; private set; }

      public bool UpdateRequired
      {
         get { return _updateRequired; }
         // Raises UpdateStateChanged on every assignment, even when the value stays the same.
         set
         {
            _updateRequired = value;
            OnUpdateStateChanged(EventArgs.Empty);
         }
      }

      /// <summary>
      /// Sets the backing field directly, so unlike the property setter this raises no
      /// UpdateStateChanged event; it also marks the collection's entries through SetUpdateRquired.
      /// </summary>
      public void ResetRights()
      {
         _updateRequired = true;
         Rights.SetUpdateRquired(); 
      }

      /// <summary>
      /// Any state change in the collection marks this record dirty, which raises
      /// UpdateStateChanged through the property setter.
      /// </summary>
      private void Member_UpdateStateChanged(object sender, EventArgs e)
      {
         UpdateRequired = true;
      }
      public bool IsAdmin
      { get; set; }

      public UserRights()
      {
         _userID = -1;
         // No handler can be attached yet, so this only sets the initial flag.
         UpdateRequired = false;
         Rights = new SecurityRightsCollection();
         Rights.StateChanged += new EventHandler(Member_UpdateStateChanged);
         Rights.RightValueChanged += new SecurityRightValueChangedHandler(Rights_SecurityRightValueChanged);
         IsAdmin = false;
      }

      public void InitializeRights()
      {
         SetTracking(false);
         Rights.Clear();
      }
      public void SetTracking(bool aRaiseEvents)
      {
         // When aRaiseEvents is true and handlers exist, every handler except the first in the
         // invocation list is removed; with false the list is left as it is.
         if (SecurityRightValueChanged != null && aRaiseEvents)
         {
            Delegate[] delList = SecurityRightValueChanged.GetInvocationList();
            for (int i = 1; i < delList.Length; i++)
               SecurityRightValueChanged -= (SecurityRightValueChangedHandler)delList[i];
         }
         // A fresh delegate for the same instance method still matches the one added in the
         // constructor, so the collection's events are detached here while clearing. This method
         // attaches them again after the collection has been cleared.
         Rights.StateChanged -= new EventHandler(Member_UpdateStateChanged);
         Rights.RightValueChanged -= new SecurityRightValueChangedHandler(Rights_SecurityRightValueChanged);
         Rights.Clear();
         Rights.StateChanged += new EventHandler(Member_UpdateStateChanged);
         Rights.RightValueChanged += new SecurityRightValueChangedHandler(Rights_SecurityRightValueChanged);
      }

      /// <summary>
      /// Forwards the collection's value changes to this object's subscribers with the original
      /// sender and arguments.
      /// </summary>
      private void Rights_SecurityRightValueChanged(object sender, SecurityRightValueChangedArgs e)
      {
         if (SecurityRightValueChanged != null)
            SecurityRightValueChanged(sender, e);
      }

      /// <summary>
      /// Raises the SecurityRightValueChanged Event
      /// </summary>
      public void RaiseSecurityRightValueChanged()
      {
         // Unlike forwarded changes, this passes a null sender.
         if (SecurityRightValueChanged != null)
            SecurityRightValueChanged(null, new SecurityRightValueChangedArgs(false));
      }

      public static UserRights CreateDefault()
      {
         UserRights urc = new UserRights();
         // Each enum value becomes an entry whose ID is the value cast to UInt16 and whose name is
         // its translated text, added in enum order from project rights through database rights.
         foreach (ProjectRights right in Enum.GetValues(typeof(ProjectRights)))
            urc.Rights.Add(new SecurityRight((UInt16)right, right.ToTranslatedString()), false, false, false);
         foreach (MenuRights right in Enum.GetValues(typeof(MenuRights)))
            urc.Rights.Add(new SecurityRight((UInt16)right, right.ToTranslatedString()), false, false, false);
         foreach (ToolbarRights right in Enum.GetValues(typeof(ToolbarRights)))
            urc.Rights.Add(new SecurityRight((UInt16)right, right.ToTranslatedString()), false, false, false);
         foreach (ViewRights right in Enum.GetValues(typeof(ViewRights)))
            urc.Rights.Add(new SecurityRight((UInt16)right, right.ToTranslatedString()), false, false, false);
         foreach (PanelRights right in Enum.GetValues(typeof(PanelRights)))
            urc.Rights.Add(new SecurityRight((UInt16)right, right.ToTranslatedString()), false, false, false);
         foreach (DatabaseRights right in Enum.GetValues(typeof(DatabaseRights)))
            urc.Rights.Add(new SecurityRight((UInt16)right, right.ToTranslatedString()), false, false, false);

         return urc; 
      }

      /// <summary>
      /// The default rights of an administrator: each right takes its enum's admin default.
      /// </summary>
      public static UserRights GetDefaultInstance_AdminRights()
      {
         UserRights urc = CreateDefault();
         // IsAdmin must be set before the loop, because HasRight then returns each enum's admin
         // default instead of reading the freshly built entries.
         urc.IsAdmin = true;
         foreach (SecurityRight sr in urc.Rights)
            sr.SetValue(urc.HasRight(sr.RightID), true, false, false);
         return urc;
      }

      #region Serialization
      public void Read(ProjectReader reader)
      {
         Log.ThrowIfNull(reader, "reader");
         // Assigned to the field, so reading sets no update flag and raises no event; no file
         // version is read here.
         _userID = reader.ReadInt32();
         reader.ReadClassData(Rights);
      }

      public int Write(ProjectWriter writer)
      {
         Log.ThrowIfNull(writer, "writer");

         // The order is version, ID, then collection, and Read takes the ID and then the
         // collection.
         writer.WriteFileVersion(FILEVER);

         writer.Write(_userID);
         int pos = writer.Write(Rights);

         // The result is the position returned by writing the collection plus a value from
         // ResourceArrays.
         return ResourceArrays.GetInt32Element(49) + pos;
      }

      #endregion

      public UserRights Clone()
      {
         UserRights newRights = new UserRights();
         // Going through the setter marks the copy dirty unless the ID is -1, which the
         // constructor already holds.
         newRights.UserID = _userID; 

         // The copy receives each entry's Clone result rather than the original entry.
         foreach (SecurityRight sr in Rights)
         {
            newRights.Rights.Add(sr.Clone(), false, false, false);
         }

         // The copy keeps IsAdmin false from its constructor and ends with its update flag set
         // through ResetRights.
         newRights.ResetRights();

         return newRights; 
      } 


      #region Is Allowed Calls
      /// <summary>
      /// Each typed overload casts its value to UInt16 and shares the lookup below.
      /// </summary>
      public bool HasRight(ProjectRights aProjectRight)
      {
         return HasRight((UInt16)aProjectRight);
      }

      public bool HasRight(MenuRights aMenuRight)
      {
         return HasRight((UInt16)aMenuRight);
      }
      public bool HasRight(ToolbarRights aToolbarRight)
      {
         return HasRight((UInt16)aToolbarRight);
      }
      public bool HasRight(ViewRights aViewRight)
      {
         return HasRight((UInt16)aViewRight);
      }
      public bool HasRight(PanelRights aPanelRight)
      {
         return HasRight((UInt16)aPanelRight);
      }
      public bool HasRight(DatabaseRights aDatabaseRight)
      {
         return HasRight((UInt16)aDatabaseRight);
      }

      public bool HasRight(UInt16 right)
      {
         // For an admin, the right's type picks which enum supplies the default; if that enum
         // yields a bool it wins over the stored entry, otherwise the break falls through to the
         // lookup.
         if (IsAdmin)
         {
            RightsType rtype = SecurityRight.GetSecurityType(right);
            switch( rtype )
            { 
            case RightsType.Project:
               Object thevalue = EnumExtensions.GetAdditionalValue<bool>((ProjectRights)right); 
               if (thevalue is bool)
                  return (bool)thevalue;
               break;
            case RightsType.Menu:
               thevalue = EnumExtensions.GetAdditionalValue<bool>((MenuRights)right); 
               if( thevalue is bool)
                  return (bool)thevalue;
               break; 
            case RightsType.Toolbar:
               thevalue = EnumExtensions.GetAdditionalValue<bool>((ToolbarRights)right); 
               if( thevalue is bool)
                  return (bool)thevalue;
               break;
            case RightsType.View:
               thevalue = EnumExtensions.GetAdditionalValue<bool>((ViewRights)right); 
               if( thevalue is bool)
                  return (bool)thevalue;
               break;
            case RightsType.Panel:
               thevalue = EnumExtensions.GetAdditionalValue<bool>((PanelRights)right); 
               if( thevalue is bool)
                  return (bool)thevalue;
               break;
            case RightsType.Database:
               thevalue = EnumExtensions.GetAdditionalValue<bool>((DatabaseRights)right); 
               if( thevalue is bool)
                  return (bool)thevalue;
               break;
            }
         }
         
         // A right missing from the collection yields false, so a non-admin asking for an ID that
         // was never added is denied.
         SecurityRight sr = Rights.GetRight(right);

         if (null != sr)
            return sr.Allowed;

         return false;
      }


      #endregion
   }
}
