using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Installer.ParameterParsing;
using ZalriLio.Installer.ProductParsing;
using Xunit;

namespace Backend.Tests.Installer
{
    public class SwitchesTests
    {
        [Fact]
        public void ParsesSwitchesPropertiesAndMatchesProductNames()
        {
            var log = new List<string>();
            var args = new ArgumentParser(log.Add).ParseArguments(new[]
            {
                "/IAgreeToTheEULA", "/log", "setup.log", "/verbose", "/suppresschecks",
                "/products", "\"Data Compare, Schema*\"", "INSTALLDIR=C:\\a=b", "stray"
            });

            Assert.True(args.IsQuiet);
            Assert.True(args.VerboseLog);
            Assert.True(args.SuppressChecks);
            Assert.EndsWith("setup.log", args.LoggingPath);
            Assert.Equal(new[] { "Data Compare", "Schema*" }, args.ProductsToInstall.ToArray());
            Assert.Equal("C:\\a=b", args.Parameters["INSTALLDIR"]);
            Assert.Contains("Ignoring MSI parameter stray", log);

            Assert.True(ProductParser.IsInputAMatchForProduct("schema*", "Schema Compare 13.1"));
            Assert.True(ProductParser.IsInputAMatchForProduct("Data Compare 12", "data compare 13.0.2"));
            Assert.False(ProductParser.IsInputAMatchForProduct("Data", "Data Compare 13"));
        }

        [Fact]
        public void SwitchWithoutItsValueIsRefused()
        {
            var parser = new ArgumentParser(s => { });
            // "/verbose" is the next switch, not a log file name.
            var ex = Assert.Throws<Exception>(() => parser.ParseArguments(new[] { "/log", "/verbose" }));
            Assert.Equal("Specify a file for 'log'.", ex.Message);
            Assert.Throws<Exception>(() => parser.ParseArguments(new[] { "/products" }));

            var extract = parser.ParseArguments(new[] { "/extractall" });
            Assert.True(extract.ExtractWarning);
            Assert.False(extract.ExtractOnly);
        }
    }
}
