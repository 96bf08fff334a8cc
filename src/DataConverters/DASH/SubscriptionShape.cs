/*
 * A single event subscription held as a field name, with XML and text output, cloning, and value
 * equality on that name.
 */
using System.Text;

namespace EVRALIX.DataConverters.DASH
{
    public class SubscriptionShape
    {
        #region Attributes

        #region Field

        public string Field
        {
            get { return this._field; }
            set { this._field = value; }
        }

        #endregion

        #endregion

        #region Fields

        private string _field;

        #endregion

        public SubscriptionShape(string field)
        {
            // Attributes.
            this.Field = field;
        }

        #region WriteXml

        public void WriteXml(System.Xml.XmlWriter writer)
        {
            // Writes an attribute, so it must be called while an element start tag is open on the
            // writer.
            writer.WriteAttributeString("subscribed", this.Field);
        }

        #endregion

        #region AppendTo

        public void AppendTo(System.Text.StringBuilder st, int tabLevel)
        {
            st.Append("<Trigger");

            // Indentation goes inside the tag, after the Trigger name, e.g. tab level 2 puts four
            // spaces before " Event"; the output ends with a space.
            if (tabLevel > 0)
                st.Append(new string('\x20', tabLevel * 2));

            st.Append(string.Format(" Event=\"{0}\" link=\"flow\"/> ", this.Field));
        }

        #endregion

        #region Clone

        public SubscriptionShape Clone()
        {
            return new SubscriptionShape(this.Field);
        }

        #endregion

        #region Overridden Functions

        #region Equals

        public override bool Equals(object obj)
        {
            SubscriptionShape subscription = obj as SubscriptionShape;
            if (subscription == null)
                return false;

            // Uses the string == operator, so matching is ordinal and case-sensitive, and two null
            // fields compare equal.
            return this.Field == subscription.Field;
        }
        #endregion

        #region GetHashCode

        public override int GetHashCode()
        {
            // Null and empty fields both hash to 0, so equal subscriptions always share a hash.
            if (string.IsNullOrEmpty(this.Field))
                return 0;

            return this.Field.GetHashCode();
        }
        #endregion

        #endregion
    }
}
