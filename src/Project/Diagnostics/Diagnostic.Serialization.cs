/*
 * Writes one diagnostic step as a kind byte, a presence flag and a 4-byte length, then the step's
 * own payload, and returns the byte count. The length is written as 0 first and patched once the
 * payload size is known.
 */
using System.IO;

using EVRALIX.Serialization;

namespace EVRALIX.Project.Diagnostics
{
	static class ProjectWriterExtensions
	{
		public static int WriteEmbeddedFormat(ProjectWriter w, DiagnosticStep step) => WriteDiagnosticStep(w, step);

		public static int WriteDiagnosticStep(this ProjectWriter w, DiagnosticStep step)
		{
			int dataLength = 0;
			long lenPos = 0, valPos = 0;

			if (step == null)
			{
				w.Write((byte)1);
				w.Write(false);
				return 2;
			}

			byte kind = 1;
			// Kind is 2 only when the step's execution kind casts to byte 2; every other execution
			// gets 1.
			if ((byte)step.Execution.ExecutionKind == 2)
				kind = 2;
			w.Write(kind);
			w.Write(true);

			lenPos = w.BaseStream.Position;
			w.Write(0);
			step.WriteEmbeddedFormat(w);
			valPos = w.BaseStream.Position;
			dataLength = (int)(w.BaseStream.Position - lenPos) - 4;

			// Jump back to fill in the real length, then return to the end so later writes follow
			// the payload.
			w.BaseStream.Seek(lenPos, SeekOrigin.Begin);
			w.Write(dataLength);
			w.BaseStream.Seek(valPos, SeekOrigin.Begin);

			return 6 + dataLength;
		}
	}
}
