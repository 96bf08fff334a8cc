using System;
using EVRALIX.Enums;

namespace EVRALIX.DataConverters.MSWordReports
{
    /// <summary>
    /// Defines a Data Selection values.
    /// </summary>
    /// <remarks>Since: Version 2.0 (Initial release).  Revisions: None.</remarks>
    public enum DataSelection
    {
        #region Public Constants

        /// <summary>
        /// A Data Selection that will produce all parent items.
        /// </summary>
        /// <remarks>Since: Version 2.0 (Initial release).  Revisions: None.</remarks>
        [StringValue("AllParentItems")]
        [DisplayValue("All parent items.")]
        AllParentItems,

        /// <summary>
        /// A Data Selection that will produce all parent items of a specific category.
        /// </summary>
        /// <remarks>Since: Version 2.0 (Initial release).  Revisions: None.</remarks>
        [StringValue("ParentItemByCategory")]
        [DisplayValue("Parent items for the specfiec category.")]
        ParentItemByCategory,

        /// <summary>
        /// A Data Selection that will produce only selected parent items.
        /// </summary>
        /// <remarks>Since: Version 2.0 (Initial release).  Revisions: None.</remarks>
        [StringValue("SelectedParentItem")]
        [DisplayValue("Only the selected parent item.")]
        SelectedParentItem,
        [StringValue("None")]
        [DisplayValue("No data selection.")]
        None

        #endregion Public Constants
    }
}
