using System.IO;
using System.Text;
using System.Xml;
using App.Core;
using Settings;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// Issue 56: the parts of a Dependency Tracker project's save and open (job 2) that compile
    /// without the layout library: its options, written into the project XML and the user's
    /// defaults, and its saved login passwords. Project2 itself waits on the diagram.
    /// </summary>
    public class DependencyViewerProjectTests
    {
        // Job 2: the options a project saves come back when it is opened; a user without a
        // defaults file starts from the built-in ones; a changed constraint setting tells the
        // diagram which kind of change it was.
        [Fact]
        public void AProjectsOptionsReadBackAsSaved()
        {
            var options = new DependencyOptions { UsesChainLength = 3, BringEntireUsedByChain = true, ShowConstraintsAsDependencies = true, HideFileGroupDependencies = false };
            var text = new StringWriter();
            using (var writer = new XmlTextWriter(text))
            {
                writer.WriteStartElement("Project");
                OptionsSerializer.Write(options, writer);
                writer.WriteEndElement();
            }
            var document = new XmlDocument();
            document.LoadXml(text.ToString());

            var opened = new DependencyOptions();
            ConnectionStage? change = null;
            opened.OptionsChanged += (s, e) => change = e.Type;
            opened.CopyFrom(OptionsSerializer.Read(document));

            Assert.Equal(3, opened.UsesChainLength);
            Assert.True(opened.BringEntireUsedByChain);
            Assert.True(opened.ShowConstraintsAsDependencies);
            Assert.False(opened.HideFileGroupDependencies);
            Assert.Equal(ConnectionStage.FileGroupVisibility, change);
            var defaults = OptionsSerializer.Load(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "MyDefaults.xml"));
            Assert.Equal(1, defaults.UsedByChainLength);
            Assert.True(defaults.HideFileGroupDependencies);
        }

        // Job 2: a login's saved password reads back; one left out reads as none; text the
        // cipher can't read is refused (the project warns and opens without it).
        [Fact]
        public void ASavedPasswordReadsBackAndAnUnreadableOneIsRefused()
        {
            Assert.Equal("s3cret", PasswordProtector.Decrypt(PasswordProtector.Encrypt("s3cret")));
            Assert.Equal(string.Empty, PasswordProtector.Decrypt(PasswordProtector.Encrypt(string.Empty)));
            Assert.Equal(string.Empty, PasswordProtector.Decrypt(string.Empty));
            Assert.Throws<PasswordDecryptionException>(() => PasswordProtector.Decrypt("bm90IGEgcGFzc3dvcmQ="));
        }
    }
}
