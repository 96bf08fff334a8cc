/*
 * Represents a DASH shape listing variable subscriptions, whose description names each subscribed
 * field on its own tab-indented line under a fixed heading. The subscriptions live in a
 * SubscriptionShapeCollection, which both layout methods write after the base content. Clone adds
 * a copy of each entry to the collection that a fresh instance loads.
 */
using EVRALIX.Project;
using EVRALIX.Project.Requirements;
using System.Text;
using System.Xml;

namespace EVRALIX.DataConverters.DASH
{
    internal class SubscriptionsShape : DASHShape
    {
        #region Properties

        public override string TypeName =>
            PublicConstants.NodeName.SubscriptionsShape;

        public override string HeaderText =>
            "Subscriptions";

        public override string DescriptionText
        {
            get
            {
                StringBuilder sb = new StringBuilder("Subscribe to variables:");

                foreach (SubscriptionShape subscription in Subscriptions)
                {
                    sb.Append($"\n\t{subscription.Field}");
                }

                return sb.ToString();
            }
        }

        public override DASHShapeType ShapeType =>
            DASHShapeType.Subscriptions;

        #endregion Properties

        public SubscriptionShapeCollection Subscriptions { get; private set; }

        public SubscriptionsShape()
        {
            // The collection is filled by loading with null arguments, and Clone relies on this
            // constructor before adding its copies.
            Subscriptions = SubscriptionShapeCollection.LoadSubscriptions(null, null);
        }

        /// <summary>
        /// Passes 0 to the base constructor and keeps the supplied collection as given.
        /// </summary>
        public SubscriptionsShape(SubscriptionShapeCollection subscriptions)
            : base(0)
        {
            this.Subscriptions = subscriptions;
        }

        #region Output Methods

        public override void WriteXml(XmlWriter writer)
        {
            base.WriteXml(writer);
        }

        public override void AppendDescription(StringBuilder sb)
        {
            base.AppendDescription(sb);
        }

        public override void CreateXMLLayout(XmlWriter writer)
        {
            base.CreateXMLLayout(writer);

            Subscriptions.WriteXml(writer);
        }

        public override void CreateXMLLayout(StringBuilder sb, int indent)
        {
            base.CreateXMLLayout(sb, indent);

            // Subscriptions are nested one level deeper than the base output, e.g. indent 2 writes
            // them at indent 3.
            Subscriptions.AppendIndented(sb, indent + 1);
        }

        #endregion Output Methods

        #region Clone

        public override DASHShape Clone()
        {
            SubscriptionsShape clone = new SubscriptionsShape();

            this.UpdateBaseClassClone(clone);

            foreach (SubscriptionShape subscription in Subscriptions)
            {
                // Copies are added to whatever the new instance loaded, so the clone holds any
                // entries from that load plus a clone of each subscription here.
                clone.Subscriptions.Add(subscription.Clone());
            }

            return clone;
        }

        #endregion Clone
    }
}
