/*
 * Carries nine view permission and display switches as plain auto-properties; unlike
 * MenuConfiguration, setting them raises no event and marks nothing as changed.
 */
using System;


namespace EVRALIX.Workbench.Configuration
{
    internal class ViewConfiguration
    {
        public Boolean AllowAlternativeViews { get; set; }
        public Boolean AllowChangeViews { get; set; }
        public Boolean AllowChangeDefaultView { get; set; }
        public Boolean AllowOpenViewInNewWindow { get; set; }
        public Boolean AllowChangeAlternativeViewListType { get; set; }
        public Boolean ShowToolTipsButton { get; set; }
        public Boolean ShowToolTips { get; set; }
        public Boolean ShowSearch { get; set; }
        public Boolean ShowFullScreenButton { get; set; }

        /// <summary>
        /// All switches start false except ShowToolTips and ShowFullScreenButton, which start true,
        /// so tooltips and the full-screen button are on by default while every change permission
        /// is off.
        /// </summary>
        public ViewConfiguration()
        {
            AllowAlternativeViews = false;
            AllowChangeViews = false;
            AllowChangeDefaultView = false;
            AllowOpenViewInNewWindow = false;
            AllowChangeAlternativeViewListType = false;
            ShowToolTipsButton = false;
            ShowToolTips = true;
            ShowSearch = false;
            ShowFullScreenButton = true;
        }
    }
}
