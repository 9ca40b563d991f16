using System.IO;
using EngineOptions = ZalriLio.SqlPrompt.Engine.EngineOptions;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.SqlPrompt.Metadata.Options;
using Xunit;

namespace Backend.Tests.SqlPrompt
{
    /// <summary>
    /// The editor assistant's options and connection properties: an options class emitted
    /// at run time, written as XML and read back; connection strings built and read back.
    /// </summary>
    public class PromptEngineOptionsAndConnectionStringTests
    {
        [Fact]
        public void EngineOptionsAreEmittedSavedAndReadBack()
        {
            var options = OptionsBase.CreateInstance<EngineOptions>();
            bool changed = !options.QualifyObjectNames;
            options.QualifyObjectNames = changed;

            var writer = new StringWriter();
            options.Serialize(writer);
            var read = OptionsBase.ReadOptions<EngineOptions>(new StringReader(writer.ToString()));

            Assert.Equal(changed, read.QualifyObjectNames);
            Assert.Equal(OptionsBase.CreateInstance<EngineOptions>().AutoPopupEnabled, read.AutoPopupEnabled);
        }

        [Fact]
        public void AConnectionStringIsReadBackAndShownWithoutItsPassword()
        {
            var creator = new ConnectionCreator();
            var properties = new ConnectionProperties("localhost", "Shop", "sa", "secret", false, false, AuthenticationMethod.NotSpecified) { ReadOnlyApplicationIntent = true };

            var back = creator.GetConnectionPropertiesFromString(creator.CreateConnectionString(properties));
            Assert.Equal(new[] { "localhost", "Shop", "sa", "secret" }, new[] { back.Server, back.Database, back.Username, back.Password });
            Assert.True(back.ReadOnlyApplicationIntent);

            // The form shown to the user leaves the password out; integrated security drops the user.
            Assert.DoesNotContain("secret", creator.CreateConnectionString(properties, 15, true));
            var integrated = creator.GetConnectionPropertiesFromString("Data Source=localhost;Integrated Security=True;User ID=sa");
            Assert.Null(integrated.Username);
        }
    }
}
