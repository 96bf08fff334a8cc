using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using EVRALIX.Collections;
using EVRALIX.Project.Tests;
using EVRALIX.Serialization;
using Xunit;

namespace DesignViewer.Tests
{
    public class DiagWaveTests
    {
        private static bool Passes(ExpressionValue expression, string value)
        {
            bool unknown;
            return expression.TryEvaluate(new List<string> { value }, out unknown);
        }

        [Fact]
        public void OutcomeExpressionTextIsParsedAndEvaluated()
        {
            ExpressionValue range = ExpressionValue.ParseExpression("RANGE(Voltage, 1.5, 5)", string.Empty);
            Assert.Equal("Voltage", range.Field);
            Assert.True(Passes(range, "3"));
            Assert.False(Passes(range, "5.1"));

            ExpressionValue text = ExpressionValue.ParseExpression("string_comp(Mode, \"A,B\")", string.Empty);
            Assert.True(Passes(text, "A,B"));
            Assert.False(Passes(text, "A"));

            Assert.Null(ExpressionValue.ParseExpression("Pass", string.Empty));
            Assert.Null(ExpressionValue.ParseExpression("NOSUCHOP(x,1)", string.Empty));
        }

        [Fact]
        public void DataFileHoldsTheObjectAndItsType()
        {
            SortedIntList list = new SortedIntList();
            list.AddRange(new[] { 9, 2, 5 });
            MemoryStream stream = new MemoryStream();
            FileSerializer.Write(FileSerializer.DataFileFormatter, stream, list);

            stream.Position = 0;
            SortedIntList read = (SortedIntList)FileSerializer.Read(FileSerializer.DataFileFormatter, stream);
            Assert.Equal(new[] { 2, 5, 9 }, read.ToArray());

            MemoryStream other = new MemoryStream();
            new ProjectWriter(other, Encoding.UTF8).Write(typeof(FileSerializer).FullName);
            other.Position = 0;
            Assert.Throws<InvalidDataException>(() => FileSerializer.Read(FileSerializer.DataFileFormatter, other));
        }

        [Fact]
        public void TaggedRecordEndsWithItsBareTag()
        {
            MemoryStream stream = new MemoryStream();
            ProjectWriter writer = new ProjectWriter(stream, Encoding.UTF8);
            int size = writer.Write(119, 7) + writer.Write(121, ExclamationPoint.ExpectedEOA) + writer.Write("Inputs", 3);
            Assert.Equal(10, size);
            Assert.Equal(size, stream.Length);

            stream.Position = 0;
            ProjectReader reader = new ProjectReader(stream, Encoding.UTF8);
            Assert.Equal(119, reader.ReadByte());
            Assert.Equal(7, reader.ReadInt32());
            Assert.Equal(121, reader.ReadByte());
            Assert.Equal(3, reader.ReadInt32());
        }
    }
}
