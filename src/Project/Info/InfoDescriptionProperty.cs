/*
 * Wraps an InfoDescription as a Telerik property grid item and keeps the item's name, category,
 * description and value in step with it through the description's PropertyChangedEvent. The
 * constructor subscribes to that event. Detach unsubscribes and drops both references. Until
 * Detach runs, the description's event keeps this item reachable and keeps calling its handler.
 */
using System;

using Telerik.WinControls;
using Telerik.WinControls.UI;

using EVRALIX.Events;
using EVRALIX.Project;

namespace EVRALIX.Project.Info
{
    /// <summary>
    /// A RadPropertyGrid item conncted to an information element.
    /// </summary>
    class InfoDescriptionProperty : PropertyStoreItem
    {
        private InfoDescription infoDescription;
        private InfoPanelPropertyGrid propertyGrid;

        public InfoDescription InfoDescription
        {
            get
            {
                return this.infoDescription;
            }
        }

        public InfoPanelPropertyGrid PropertyGrid
        {
            get
            {
                return this.propertyGrid;
            }
            set
            {
                this.propertyGrid = value;                
            }
        }
        /// <param name="informationElement"></param>
        /// <param name="value"></param>
        public InfoDescriptionProperty
        (    InfoDescription informationElement,
             object value, 
             Type type,
             InfoPanelPropertyGrid grid
        ) : base(type, informationElement.DisplayName, value, informationElement.Description, informationElement.Category, true)
        {
            // The base constructor has already read DisplayName, Description and Category from
            // informationElement, so a null element throws before this body runs.
            this.infoDescription = informationElement;
            this.infoDescription.PropertyChangedEvent += new PropertyChangedHandler(infoDescription_PropertyChanged);
            this.propertyGrid = grid;
        }

        public void Detach()
        {            
            // The parameterless form always detaches, whereas Detach(false) does nothing.
            this.Detach(true);
            GC.SuppressFinalize(this);
        }
        /// <param name="disposing"></param>
        public void Detach(bool disposing)
        {
            if (disposing)
            {
                if (this.infoDescription != null)
                {
                    // A new delegate built from the same instance method compares equal to the one
                    // added in the constructor, so this removes that subscription.
                    this.infoDescription.PropertyChangedEvent -= new PropertyChangedHandler(
                        this.infoDescription_PropertyChanged
                    );
                    this.infoDescription = null;
                }
                this.propertyGrid = null;
            }
        }
        /// <param name="sender"></param>
        /// <param name="e"></param>        
        private void infoDescription_PropertyChanged(object sender, PropertyChangedArgs e)
        {
            // IsRequired and DefaultValue changes alter the value shown, so the grid recomputes
            // it. This check stands apart from the chain below, which copies the text fields.
            if (e.PropName == Strings.IsRequiredPropertyName || e.PropName == Strings.DefaultValuePropertyName)
            {
                this.Value = this.propertyGrid.GetAttributeValue(this.infoDescription);
            }
            if (e.PropName == Strings.DisplayNamePropertyName)
            {
                this.DisplayName = this.infoDescription.DisplayName;
            }
            else if(e.PropName == Strings.CategoryPropertyName)
            {
                this.Category = this.infoDescription.Category;
            }
            else if (e.PropName == Strings.DescriptionPropertyName)
            {
                this.Description = this.infoDescription.Description;
            }
            // Sorting after every change lets a renamed or recategorized item move to its new
            // place in the grid.
            if (this.propertyGrid != null)
            {
                this.propertyGrid.Sort();
            }
        }
    }
}
