using System.IO;
using System.Text;
using EVRALIX.Project;
using EVRALIX.Serialization;
using Xunit;

namespace DesignViewer.Tests
{
    public class CoreWaveTests
    {
        [Fact]
        public void PublisherAndItsLogoWrittenToAProjectFileReadBack()
        {
            var publisher = new Publisher { Name = "ACME", Address = "1 Main St", SupportContact = "help@acme.test" };
            publisher.Logo.Filename = "logo.png";
            publisher.Logo.Position = LogoPosition.TopRight;
            publisher.Logo.Display = false;
            var stream = new MemoryStream();
            publisher.Write(new ProjectWriter(stream, Encoding.UTF8));

            stream.Position = 0;
            var read = new Publisher();
            read.Read(new ProjectReader(stream, Encoding.UTF8));
            Assert.Equal(new[] { "ACME", "1 Main St", "help@acme.test" }, new[] { read.Name, read.Address, read.SupportContact });
            Assert.Equal("logo.png", read.Logo.Filename);
            Assert.Equal(LogoPosition.TopRight, read.Logo.Position);
            Assert.False(read.Logo.Display);
            Assert.Equal(stream.Length, stream.Position);
        }

        [Fact]
        public void ReleasedPublisherNoLongerHearsItsLogo()
        {
            var publisher = new Publisher();
            int raised = 0;
            publisher.StateChanged += (s, e) => raised++;
            publisher.Logo.Filename = "a.png";
            Assert.True(publisher.UpdateRequired);
            Assert.Equal(1, raised);

            publisher.RequestUpdate();
            publisher.ReleaseResources(true);
            publisher.Logo.Filename = "b.png";
            Assert.False(publisher.UpdateRequired);
            Assert.Equal(1, raised);
        }
    }
}
