using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Xunit;
using ZalriLio.Shared.Utils.CommandLine;
using CommandLineParser = ZalriLio.Shared.Utils.CommandLine.CommandLine;

namespace Backend.Tests.SharedUtils
{
    /// <summary>
    /// A command line parsed against a meta-definition, help in plain text and HTML;
    /// database object names matched against include and exclude rules.
    /// Console output and the static exit code are shared, so these run one at a time.
    /// </summary>
    [Collection("Console")]
    public class CommandLineTests : IDisposable
    {
        public void Dispose()
        {
            // The exit code lives in Environment.ExitCode: leave it at 0 for the test host.
            ExitCode.ResetLock();
        }

        private const string Spec =
            "<commandLine xmlns='http://www.zalrilio.com/CommandLine/CommandLineMetaDefinition.xsd' name='tool'>" +
            "<product>Tool</product><copyright>(c) Example</copyright><command>tool</command>" +
            "<description>Copies one database to another.</description>" +
            "<exitCode value='64'>Bad command line</exitCode>" +
            "<argument name='help' alias='?'><shortDescription>Shows this help.</shortDescription></argument>" +
            "<argument name='html'><shortDescription>Help as HTML.</shortDescription></argument>" +
            "<argument name='server' alias='s' values='single' valueDisplayName='name'><shortDescription>The server.</shortDescription></argument>" +
            "<argument name='retries' type='int' values='single' min='0' max='5' default='1'><shortDescription>How often to retry.</shortDescription></argument>" +
            "</commandLine>";

        private static Parameters Parse(out string output, params string[] args)
        {
            return Parse(Spec, out output, args);
        }

        private static Parameters Parse(string specText, out string output, params string[] args)
        {
            TextWriter oldOut = Console.Out, oldError = Console.Error;
            var captured = new StringWriter();
            Console.SetOut(captured);
            Console.SetError(captured);
            try
            {
                ExitCode.ResetLock();
                using (var spec = new MemoryStream(Encoding.UTF8.GetBytes(specText)))
                    return CommandLineParser.ParseCommandLine(spec, args, false, false);
            }
            finally
            {
                Console.SetOut(oldOut);
                Console.SetError(oldError);
                output = captured.ToString();
            }
        }

        [Fact]
        public void ParsesSwitchesAndFillsDefaults()
        {
            string output;
            Parameters parameters = Parse(out output, "/s:db1", "/retries:3");
            Assert.NotNull(parameters);
            Assert.Equal("db1", parameters["server"]);
            Assert.Equal(3, parameters["retries"]);
            Assert.Equal(ExitCodes.OK, ExitCode.Value);
        }

        [Fact]
        public void AWrongSwitchIsReportedAsAUsageError()
        {
            string output;
            Assert.Null(Parse(out output, "/bogus"));
            Assert.Contains("/bogus", output);
            Assert.Equal(ExitCodes.Usage, ExitCode.Value);
        }

        [Fact]
        public void AValueOutsideItsRangeIsRejected()
        {
            string output;
            Assert.Null(Parse(out output, "/retries:9"));
            Assert.Contains("outside the range 0 to 5", output);
            Assert.Equal(ExitCodes.ZalriLio_ValueOutOfRange, ExitCode.Value);
        }

        [Fact]
        public void HelpIsPrintedAsTextAndAsHtml()
        {
            string text, html;
            Assert.Null(Parse(out text, "/?"));
            Assert.Contains("/server:<name> (Alias: /s)", text);
            Assert.Contains("[Default: 1]", text);
            Assert.Contains("Exit Codes", text);

            Assert.Null(Parse(out html, "/help", "/html"));
            Assert.Contains("<HTML>", html);
            Assert.Contains("Bad command line", html);
            Assert.Contains("</HTML>", html);
        }

        [Fact]
        public void SavedArgumentsReadBackFromAnArgFileSupplyARequiredArgument()
        {
            string spec = Spec.Replace("<argument name='server'", "<argument name='argfile' values='single'><shortDescription>Arguments file.</shortDescription></argument><argument name='server' required='true'");
            string output, file = Path.GetTempFileName();
            try
            {
                File.WriteAllText(file, Parse(spec, out output, "/s:R&D").ToXmlString());
                Parameters parameters = Parse(spec, out output, "/argfile:" + file);
                Assert.NotNull(parameters);
                Assert.Equal("R&D", parameters["server"]);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void ObjectNamesMatchIncludeRulesByPattern()
        {
            List<Rule> rules = new DBObjectNameRuleFactory().CreateRule(RuleType.Include, new List<string> { "table", "^dbo\\.Cust" });
            var matcher = new DBObjectNameRuleMatcher(false);

            Assert.Equal(RuleMatchResult.Matches, matcher.Matches(rules[0], "object", "DBO.Customers"));
            Assert.Equal(RuleMatchResult.DoesNotMatch, matcher.Matches(rules[0], "object", "dbo.Orders"));
            // The second rule of a named include tests the object's type, not its name.
            Assert.Equal(RuleMatchResult.DoesNotApply, matcher.Matches(rules[1], "type", "table"));
        }

        [Fact]
        public void ABadRulePatternIsAUsageError()
        {
            List<Rule> rules = new DBObjectNameRuleFactory().CreateRule(RuleType.Exclude, new List<string> { "all", "([" });
            ExitCode.ResetLock();
            Assert.Throws<FatalExecutionException>(() => new DBObjectNameRuleMatcher(true).Matches(rules[0], "object", "dbo.x"));
            Assert.Equal(ExitCodes.Usage, ExitCode.Value);
            Assert.Throws<CommandLineException>(() => new DBObjectNameRuleFactory().CreateRule(RuleType.Include, new List<string> { "table" }));
        }
    }
}
