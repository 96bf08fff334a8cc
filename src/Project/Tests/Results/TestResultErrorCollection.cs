/*
 * Gathers test result errors in memory and writes them as text lines to a log file, appending when
 * the file already exists.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Linq;

namespace EVRALIX.Project.Tests.Results
{

    class TestResultErrorCollection
    {
        List<TestResultError> _list;

        public TestResultErrorCollection()
        {
            _list = new List<TestResultError>();
        }

        public void Add(TestResultErrorType errorType, int lineNumber, int charNumber, string detail, string description)
        {
            TestResultError error = new TestResultError(errorType, lineNumber, charNumber, detail, description);
            _list.Add(error);
        }


        public void WriteToFile(string aFileName)
        {
            StringBuilder sb = new StringBuilder();
            foreach (TestResultError error in _list)
            {
                sb.Append(string.Format(
                    "----------Error Type:{0} - Line:{1} - Column:{2} - Detail:{3} - Description:{4} \r\n",
                    error.ErrorType.ToString(),
                    error.LineNumber,
                    error.CharNumber,
                    error.Detail,
                    error.Description));
            }

            // An existing file is appended to as UTF-8; otherwise a new file is created. With no
            // errors, empty text is appended or an empty file is created.
            if (File.Exists(aFileName))
            {
                File.AppendAllText(aFileName, sb.ToString(), Encoding.UTF8);
                return;
            }

            using (StreamWriter outFile = new StreamWriter(aFileName))
                outFile.Write(sb.ToString());
            
        }

    }


}
