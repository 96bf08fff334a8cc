using System;
using EVRALIX.Project.Info;
using EVRALIX.Project.Views;

namespace EVRALIX.Project.Events
{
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
}
