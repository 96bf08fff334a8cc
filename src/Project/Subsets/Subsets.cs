/*
 * Internal holder whose only state is a private list of SelectionSet objects.
 */
using System.Collections.Generic;

namespace EVRALIX.Project.Subsets {

    internal class Subsets {
        private List<SelectionSet> _selectionSets;
    }
}
