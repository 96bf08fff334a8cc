/*
 * Public delegate in the event-handler shape, taking a sender and a ReferenceChangedArgs.
 */
using EVRALIX;

namespace EVRALIX.Project.References
{
    public delegate void ReferenceChangedHandler(object sender, ReferenceChangedArgs e);
}
