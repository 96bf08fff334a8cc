#pragma warning disable
using EVRALIX.Events;
using System;
using System.Threading;
namespace EVRALIX.Project.Banners;
public sealed partial class RtfProjectMenuBanner
{
    private System.EventHandler UpdateStateChanged;
    public event System.EventHandler StateChanged
    {
        add
        {
            System.EventHandler temp;
            System.EventHandler initial = UpdateStateChanged;
            do
            { // Get the current value in case it is changed in another thread     
                temp = initial;
                // 'value' is the item being added or removed from the invocation chain     
                System.EventHandler newValue = (System.EventHandler)Delegate.Combine(temp, value);
                initial = Interlocked.CompareExchange(ref UpdateStateChanged, newValue, temp);
            } while (temp != initial);
        }
        remove
        {
            System.EventHandler temp;
            System.EventHandler initial = UpdateStateChanged;
            do
            { // Get the current value in case it is changed in another thread     
                temp = initial;
                // 'value' is the item being added or removed from the invocation chain     
                System.EventHandler newValue = (System.EventHandler)Delegate.Remove(temp, value);
                initial = Interlocked.CompareExchange(ref UpdateStateChanged, newValue, temp);
            } while (temp != initial);
        }
    }
    private void OnUpdateStateChanged(EventArgs e)
    {
        if (UpdateStateChanged != null)
        {
            UpdateStateChanged(this, e);
        }
    }
    private PropertyChangedHandler PropertyChanged;
    public event PropertyChangedHandler PropertyChangedEvent
    {
        add
        {
            PropertyChangedHandler temp;
            PropertyChangedHandler initial = PropertyChanged;
            do
            { // Get the current value in case it is changed in another thread     
                temp = initial;
                // 'value' is the item being added or removed from the invocation chain     
                PropertyChangedHandler newValue = (PropertyChangedHandler)Delegate.Combine(temp, value);
                initial = Interlocked.CompareExchange(ref PropertyChanged, newValue, temp);
            } while (temp != initial);
        }
        remove
        {
            PropertyChangedHandler temp;
            PropertyChangedHandler initial = PropertyChanged;
            do
            { // Get the current value in case it is changed in another thread     
                temp = initial;
                // 'value' is the item being added or removed from the invocation chain     
                PropertyChangedHandler newValue = (PropertyChangedHandler)Delegate.Remove(temp, value);
                initial = Interlocked.CompareExchange(ref PropertyChanged, newValue, temp);
            } while (temp != initial);
        }
    }
    private void OnPropertyChanged(PropertyChangedArgs e)
    {
        // The delegate is copied to a local so that an unsubscribe on another thread between the
        // null check and the call cannot make it null.
        PropertyChangedHandler handler = PropertyChanged;
        if (handler != null)
        {
            handler(this, e);
        }
    }
    private bool _visibile;
    public bool Visible
    {
        get
        {
            return _visibile;
        }
        set
        {
            if (_visibile != value)
            {
                // The args are built before the field is assigned so that they carry the old
                // value. Assigning first would report the new value twice.
                PropertyChangedArgs args = new PropertyChangedArgs(nameof(_visibile), _visibile, value);
                _visibile = value;
                // The redraw flag is set before listeners are told of the change, so a property
                // handler already sees UpdateRequired as true.
                UpdateRequired = true;
                OnPropertyChanged(args);
            }
        }
    }
    private BannerPosition _position;
    public BannerPosition Position
    {
        get
        {
            return _position;
        }
        set
        {
            // Assigning an equal value returns early, with no redraw flag and no notification.
            if (_position == value)
            {
                return;
            }
            PropertyChangedArgs args = new PropertyChangedArgs(nameof(_position), _position, value);
            _position = value;
            UpdateRequired = true;
            OnPropertyChanged(args);
        }
    }
    private int _height;
    public int Height
    {
        get
        {
            return _height;
        }
        set
        {
            if (_height != value)
            {
                PropertyChangedArgs args = new PropertyChangedArgs(nameof(_height), _height, value);
                _height = value;
                UpdateRequired = true;
                OnPropertyChanged(args);
            }
        }
    }
    private string _rtf;
    public string RtF
    {
        get
        {
            return _rtf;
        }
        set
        {
            // This is an ordinal string comparison, so null and empty text count as different
            // values.
            if (_rtf != value)
            {
                PropertyChangedArgs args = new PropertyChangedArgs(nameof(_rtf), _rtf, value);
                _rtf = value;
                UpdateRequired = true;
                OnPropertyChanged(args);
            }
        }
    }
    private bool _updateRequired;
    public bool UpdateRequired
    {
        get
        {
            return _updateRequired;
        }
        set
        {
            _updateRequired = value;
            OnUpdateStateChanged(EventArgs.Empty);
        }
    }
}
#pragma warning restore
