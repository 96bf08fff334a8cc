/*
 * Pairs an item aspect with what it refers to, which is either an item object or a failure,
 * depending on which constructor built it; the other reference stays null.
 */
using System.Windows.Forms;
using EVRALIX.Collections;
using EVRALIX.DataConverters.DASH;
using EVRALIX.Project.Diagnostics;

namespace EVRALIX.Project.Design
{
    internal class AspectReference
    {
        public ItemAspect Aspect { get; private set; }
        public IItemObject ItemObject { get; private set; }
        public FailureItem Failure { get; private set; }

        public AspectReference(ItemAspect aspect, IItemObject itemObject)
        {
            Aspect = aspect;
            ItemObject = itemObject;
            Failure = null;
        }

        public AspectReference(ItemAspect aspect, FailureItem failure)
        {
            Aspect = aspect;
            ItemObject = null;
            Failure = failure;
        }

        /// <summary>
        /// Returns None whenever an item object is set; otherwise returns ItemObject2 if the
        /// failure is a Function, and Function for any other failure, including a null one.
        /// </summary>
        public ReferenceKind ReferenceType
        {
            get
            {
                if (ItemObject != null)
                    return ReferenceKind.None;
                if (Failure is Function)
                    return ReferenceKind.ItemObject2;
                return ReferenceKind.Function;
            }
        }

        public enum ReferenceKind
        {
            None,
            ItemObject2,
            Function
        }
    }
}
