using System;
using EVRALIX.Project.Design;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Info;
using EVRALIX.Project.Views;

namespace EVRALIX.Project.Events
{
    public class BringToFrontRequestedArgs : EventArgs
    {
        public BringToFrontRequestedArgs(int id) { ID = id; }
        public int ID { get; }
    }

    public class CurrentProcedureChangedArgs : EventArgs
    {
    }

    public class CurrentStepChangedArgs : EventArgs
    {
        public CurrentStepChangedArgs(AbstractStep step) { Step = step; }
        public AbstractStep Step { get; }
    }

    public class DiagnosticModeChangedArgs : EventArgs
    {
        public DiagnosticModeChangedArgs(DiagnosticMode mode) { Mode = mode; }
        public DiagnosticMode Mode { get; }
    }

    public class ItemClassificationHandlerArgs : EventArgs
    {
    }

    public class ItemIDHandlerArgs : EventArgs
    {
    }

    public class ObjectSelectedArgs : EventArgs
    {
        public ObjectSelectedArgs(object selectedObject) { SelectedObject = selectedObject; }
        public object SelectedObject { get; }
    }

    public class OpenDesignViewArgs : EventArgs
    {
        public OpenDesignViewArgs(ViewDetails viewDetails) { ViewDetails = viewDetails; }
        public ViewDetails ViewDetails { get; }
    }

    public class OpenInfoDesignArgs : EventArgs
    {
        public OpenInfoDesignArgs(InfoDesign infoDesign, IInfoObject infoObject) { InfoDesign = infoDesign; InfoObject = infoObject; }
        public InfoDesign InfoDesign { get; }
        public IInfoObject InfoObject { get; }
    }

    public class OpenPropertiesArgs : EventArgs
    {
        public OpenPropertiesArgs(object selectedProperties) { SelectedProperties = selectedProperties; }
        public object SelectedProperties { get; }
    }

    public class ProjectNameChangedArgs : EventArgs
    {
        public ProjectNameChangedArgs(string name) { Name = name; }
        public string Name { get; }
    }

    public class ProjectViewRequestedArgs : EventArgs
    {
    }

    public class SecurityRightValueChangedArgs : EventArgs
    {
        public SecurityRightValueChangedArgs(bool notifyChanges) { NotifyChanges = notifyChanges; }
        public bool NotifyChanges { get; }
    }

    public class SelectedProjectItemChangedArgs : EventArgs
    {
        public SelectedProjectItemChangedArgs(ProjectItem item) { Item = item; }
        public ProjectItem Item { get; }
    }

    public class SessionStateChangedArgs : EventArgs
    {
    }

    public class ViewModeChangedArgs : EventArgs
    {
        public ViewModeChangedArgs(DesignViewMode mode) { Mode = mode; }
        public DesignViewMode Mode { get; }
    }
}

namespace EVRALIX.Events
{
    public delegate void PropertyChangedHandler(object sender, PropertyChangedArgs e);

    public class PropertyChangedArgs : EventArgs
    {
        public PropertyChangedArgs(string propertyName, object oldValue, object newValue)
        {
            PropName = propertyName;
            OldValue = oldValue;
            Value = newValue;
        }

        public string PropName { get; }
        public object OldValue { get; }
        public object Value { get; }

        public bool Is(string propertyName) => PropName == propertyName;
    }
}
