using System;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;

namespace EVRALIX
{
	/// <summary>
	/// Writes caught exceptions to the trace listeners; the other names forward to Log and Describe.
	/// </summary>
	public static class ExceptionLogger
	{
		public static void Log(Exception ex)
		{
			Trace.WriteLine(Describe(ex));
		}

		public static void LogException(Exception ex) => Log(ex);

		public static void Write(Exception ex) => Log(ex);

		/// <summary>The messages of the exception and its inner exceptions, one a line.</summary>
		public static string Describe(Exception ex)
		{
			StringBuilder text = new StringBuilder();
			for (Exception e = ex; e != null; e = e.InnerException)
			{
				text.AppendLine(e.GetType().Name + ": " + e.Message);
			}

			return text.ToString();
		}

		public static string GetAllExceptionMessages(Exception ex) => Describe(ex);

		/// <summary>Logs the exception and, in a debug build, shows it.</summary>
		public static void ShowDebugException(Exception ex)
		{
			Log(ex);
#if DEBUG
			MessageBox.Show(Describe(ex), "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
#endif
		}
	}
}
