using System;
using EVRALIX.Enums;

namespace EVRALIX.Project.Design
{
    public enum ViewType
    {
        [StringValue("All" )] All,
        [StringValue("Symptoms")] Symptoms,
        [StringValue("Description")] Description,
        [StringValue("Module")] Module,
        [StringValue("Failure Mode")] FailureMode,
        [StringValue("Diagnostic")] Diagnostic,
        [StringValue("Structure")] Structure,
        [StringValue("Index")] Index
    }

    static class ViewTypeExtensions
    {
        public static string GetStringValue(this ViewType view)
        {
            StringValueAttribute[] attributes = (StringValueAttribute[])typeof(ViewType).GetField(view.ToString()).GetCustomAttributes(typeof(StringValueAttribute), false);

            if (attributes.Length > 0)
                return attributes[0].Text;
            else
                return string.Empty;
        }
    }

    class ViewTypeClass
    {
        public static ViewType Parse(string data)
        {
            foreach(ViewType view in Enum.GetValues(typeof(ViewType)))
                if(view.GetStringValue() == data) return view;

#if DEBUG
            System.Windows.Forms.MessageBox.Show("Could not find view type: " + data);
#endif

            return ViewType.Structure;
        }
    }
}
