/*
 * A do-nothing IMultiResults: AddResults ignores its arguments and Dispose only suppresses
 * finalization, so calls through it change no results.
 */
using System;

namespace EVRALIX.Project.Tests.Results
{
    internal class INullableMultiResults : IMultiResults, IDisposable
    {
        #region Constructor

        public INullableMultiResults()
        {
        }

        #endregion Constructor

        #region Public Methods

        public void AddResults(TestResultsCollection results, TestResults aResult)
        {

        }

        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }

        #endregion Public Methods
    }
}
