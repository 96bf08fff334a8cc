namespace EVRALIX.Workbench.Session
{
    /// <summary> 
    /// Class for defining and creating session options 
    /// </summary>
    public class SessionOptions
    {
        // required value for save action
        public string SaveAction { get; set; }

        public bool RequireUnitID { get; set; }

        /// <summary>
        /// Defaults: save action "SAVE-DEMO" and no unit ID required.
        /// </summary>
        public SessionOptions()
        {
            SaveAction = "SAVE-DEMO";
            RequireUnitID = false;
        }
    }
}
