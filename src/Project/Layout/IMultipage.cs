/*
 * Paging contract with a settable CurrentPage, a read-only PageCount, step and jump navigation,
 * and change events for both.
 */
using System;

namespace EVRALIX.Project.Layout
{
    internal interface IMultipage
    {
        event EventHandler PageCountChanged;
        event EventHandler CurrentPageChanged2;

        int CurrentPage { get; set; }
        int PageCount { get; }

        void NextPage();

        void PreviousPage();

        bool TryGoToPage(int NewPage);
    }
}
