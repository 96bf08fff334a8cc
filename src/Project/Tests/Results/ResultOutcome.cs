/*
 * Pairs a Result with an outcome identifier string, both fixed at construction.
 */
namespace EVRALIX.Project.Tests.Results
{
	class ResultOutcome
	{
		private Result _result;

		private string _outcomeID;

		public Result Result{ get{ return _result; } }

		public string OutcomID{ get{ return _outcomeID; } }
		public ResultOutcome(Result result, string outcomeID)
		{
			_result = result;
			_outcomeID = outcomeID;
		}
	}
}
