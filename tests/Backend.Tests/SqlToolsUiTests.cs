using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.SQLToolsUI.ApplicationHandling;
using ZalriLio.SQLToolsUI.ProjectConfiguration.Options;
using Xunit;

namespace Backend.Tests
{
    /// <summary>The SQL tools UI (087, issue 16): the recent scripted files list and the project options.</summary>
    public class SqlToolsUiTests
    {
        [Fact]
        public void RecentFilesPutTheLatestFirstWithoutRepeatsAndKeepNine()
        {
            var files = new RecentScriptedFileList();
            for (int i = 1; i <= 10; i++)
                files.Add("f" + i + ".sql");
            Assert.Equal(RecentScriptedFileList.MaxEntries, files.Count);
            Assert.Equal("f10.sql", files[0]);
            Assert.DoesNotContain("f1.sql", files);

            files.Add("f5.sql");
            Assert.Equal(9, files.Count);
            Assert.Equal(new[] { "f5.sql", "f10.sql", "f9.sql" }, files.Take(3));
        }

        [Fact]
        public void RestoreDefaultsCopiesTheStandardValuesByIdentifierInOneBatch()
        {
            var options = new List<IOption> { new Option("IgnoreFillFactor", false), new Option("NoTransactions", true) };
            var controller = new OptionController { Options = options };
            controller.StandardDefaults = new List<IOption> { new Option("IgnoreFillFactor", true) };
            var events = new List<string>();
            controller.StartingUpdate += (s, e) => events.Add("start");
            controller.OptionChanged += (s, e) => events.Add(((IOption)s).Identifier);
            controller.FinishedUpdate += (s, e) => events.Add("end");

            controller.RestoreDefaults();

            Assert.Equal(new[] { "start", "IgnoreFillFactor", "end" }, events);
            Assert.Equal(new object[] { true, true }, options.Select(o => o.Value));
            controller.FilterPhrase = "trans";
            Assert.Equal(new[] { "NoTransactions" }, controller.FilteredOptions.Select(o => o.Identifier));
        }

        private sealed class Option : IOption
        {
            private object m_Value;
            public Option(string identifier, object value) { Identifier = identifier; m_Value = value; }
            public string Identifier { get; }
            public object Value
            {
                get { return m_Value; }
                set { m_Value = value; ValueChanged?.Invoke(this, EventArgs.Empty); }
            }
            public event EventHandler ValueChanged;
        }
    }
}
