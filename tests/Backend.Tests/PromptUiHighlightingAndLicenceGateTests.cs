using System;
using System.Linq;
using Xunit;
using ZalriLio.SQLPrompt.CommonUI.Commands.Decorators;
using ZalriLio.SQLPrompt.CommonUI.Forms.Errors.ViewModels;
using ZalriLio.SQLPrompt.CommonUI.Utils;
using ZalriLio.SqlPrompt.Core.Licensing;
using ZalriLio.SqlPrompt.Metadata.Commands;
using ZalriLio.SqlPrompt.Metadata.Options;

namespace Backend.Tests
{
    /// <summary>
    /// The add-in UI's logic that runs without WPF: the candidate list's filter
    /// highlighting and the licence gate on its commands.
    /// </summary>
    public class PromptUiHighlightingAndLicenceGateTests
    {
        private sealed class Status : ILicensingStatus
        {
            public event Action LicenseChanged { add { } remove { } }
            public bool IsEnabled { get; set; }
            public bool IsActivated => IsEnabled;
            public Edition Edition { get; set; }
        }

        private sealed class Counting : DefaultCommandImpl
        {
            public int Runs;
            public Counting() : base("FormatSql", "Format SQL") { }
            protected override void DoAction() => Runs++;
        }

        [Fact]
        public void HighlightingMarksTheTypedTextOrEachWordInitialItMatched()
        {
            var contiguous = TextHighlighter.GenerateHighlightFragments("CustomerOrders", "order").ToList();
            Assert.Equal(new[] { "Customer", "Order", "s" }, contiguous.Select(f => f.Text));
            Assert.Equal(new[] { false, true, false }, contiguous.Select(f => f.IsHighlighted));

            var initials = TextHighlighter.GenerateHighlightFragments("LeftJoinTable", "ljt").ToList();
            Assert.Equal(new[] { "L", "eft", "J", "oin", "T", "able" }, initials.Select(f => f.Text));
            Assert.Equal("LJT", string.Concat(initials.Where(f => f.IsHighlighted).Select(f => f.Text)));

            Assert.False(Assert.Single(TextHighlighter.GenerateHighlightFragments("Orders", "xyz")).IsHighlighted);
        }

        [Fact]
        public void AnUnlicensedCommandIsGreyedOutRunsNothingAndSaysWhy()
        {
            var command = new Counting();
            var status = new Status { IsEnabled = false, Edition = Edition.LoginRequired };
            var decorated = new LicensedFeatureDecorator(command, status);

            Assert.Equal(CommandStatus.Visible, decorated.Status);
            decorated.Execute();
            Assert.Equal(0, command.Runs);
            Assert.StartsWith("Log in to start your trial", decorated.Tooltip);

            status.Edition = Edition.TrialExpired;
            Assert.StartsWith("Your trial has expired", decorated.Tooltip);

            status.IsEnabled = true;
            status.Edition = Edition.Full;
            Assert.Equal(CommandStatus.Visible | CommandStatus.Enabled, decorated.Status);
            Assert.Equal("Format SQL", decorated.Tooltip);
            decorated.Execute();
            Assert.Equal(1, command.Runs);
        }

        [Fact]
        public void TheConnectionErrorPopupOpensADialogForTheDatabaseItNamesNow()
        {
            var popup = new ErrorPopupViewModel("Sales", new InvalidOperationException("Login failed for user 'app'."));
            Assert.Equal("Login failed for user 'app'.", popup.ToolTipText);

            popup.DatabaseName = "Sales_Archive";
            var dialog = Assert.IsType<ConnectionErrorDialogViewModel>(popup.GetErrorDialogViewModel());
            Assert.Equal("Sales_Archive", dialog.ObjectName);
            Assert.Equal("Login failed for user 'app'.", dialog.ErrorMessage);
        }
    }
}
