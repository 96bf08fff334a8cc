/*
 * Holds fourteen static read-only strings used as XML element names for info and card designs.
 * TestInfoDesign wraps its output in Label09, writes Label01 and Label03 inside it, and compares
 * incoming element names against the same strings on import.
 */
namespace EVRALIX.Project.Info
{
    /// <summary>
    /// A collection of XML labels that are used specifically for information and card design xml.
    /// </summary>
    internal class InfoLabels
    {
        /// <summary>
        /// Renaming a value changes both what WriteXml emits and what Import matches, so XML saved
        /// under the old name would no longer be read.
        /// </summary>
        public static readonly string Label01 = "test-group",
                                          Label02 = "test-title",
                                          Label03 = "test-group-location",
                                          Label04 = "test-number-location",
                                          Label05 = "title-location",
                                          Label06 = "user-label",
                                          Label07 = "font",
                                          Label08 = "frame",
                                          Label09 = "test-info-design",
                                          Label10 = "user-photo",
                                          Label11 = "user-photo-frame",
                                          Label12 = "user-purpose-label",
                                          Label13 = "user-purpose",
                                          Label14 = "user-text";
    }
}
