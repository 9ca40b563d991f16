using System;
using System.Collections.Generic;
using Xunit;
using ZalriLio.SQLPrompt.CommonUI.Commands;
using ZalriLio.SQLPrompt.CommonUI.FindInvalidObjects;
using ZalriLio.SQLPrompt.CommonUI.Forms.ExecutionWarning.ViewModels;
using ZalriLio.SqlPrompt.Core.Licensing;
using ZalriLio.SqlPrompt.Metadata.Editor;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Shell.ObjectExplorer;
using ZalriLio.SqlPrompt.Shell.ObjectExplorer.Names;

namespace Backend.Tests
{
    /// <summary>
    /// Find Invalid Objects from the object explorer's command opens the invalid
    /// objects view for the selected node's connection, and only while the licence is enabled;
    /// executing destructive statements first shows a warning that names what would be lost.
    /// </summary>
    public class PromptUiTests
    {
        private sealed class ServerNode : IObjectExplorerNodeWithAssociatedConnection
        {
            public string Type => "Server";
            public string Name => "localhost";
            public ConnectionProperties ConnectionProperties { get; set; }
        }

        private sealed class Explorer : IObjectExplorer
        {
            public event EventHandler<ObjectExplorerSelectionChangedEvent> OnSelectionChanged { add { } remove { } }
            public IObjectExplorerNode ObjectExplorerSelection { get; set; }
            public IEnumerable<IObjectExplorerNodeWithAssociatedConnection> ServerNodes => new[] { (ServerNode)ObjectExplorerSelection };
            public void Select(IName name, ConnectionProperties connectionProperties) { }
        }

        private sealed class Licence : ILicence
        {
            public bool Enabled { get; set; }
            public bool IsFeatureEnabled(LicenseFeature feature) => Enabled;
        }

        private sealed class InvalidObjectsView : IFindInvalidObjectsProvider
        {
            public readonly List<ConnectionProperties> Shown = new List<ConnectionProperties>();
            public void Show(ConnectionProperties connectionProperties) => Shown.Add(connectionProperties);
        }

        [Fact]
        public void FindInvalidObjectsCommandShowsTheSelectedServerOnlyWhenLicensed()
        {
            var connection = new ConnectionProperties { Server = "localhost", Database = "Sales" };
            var explorer = new Explorer { ObjectExplorerSelection = new ServerNode { ConnectionProperties = connection } };
            var licence = new Licence { Enabled = false };
            var view = new InvalidObjectsView();
            var item = new FindInvalidObjectsExplorerMenuItem(null, explorer, view, licence);
            var command = new ExplorerCommand(null, explorer, "FindInvalidObjects", "Find &Invalid Objects", true, item);

            command.Execute();
            Assert.Empty(view.Shown);
            Assert.False(item.AppliesTo(explorer.ObjectExplorerSelection));

            licence.Enabled = true;
            command.Execute();
            Assert.Same(connection, Assert.Single(view.Shown));
        }

        [Fact]
        public void ExecutionWarningNamesTheTableOfOneStatementAndCountsSeveralOfOneKind()
        {
            var delete = new ExecutionWarningStatement("dbo.Orders", DestructiveStatementType.Delete, Selection.Empty);
            var single = new ExecutionWarningViewModel(new[] { delete });
            Assert.Equal("You're about to execute a DELETE statement without a WHERE clause on:", single.WarningMessage);
            Assert.Equal("dbo.Orders", single.WarningMessageTableName);
            Assert.False(single.ShouldContinueExecution);
            single.ExecuteAnywayCommand.Execute(null);
            Assert.True(single.ShouldContinueExecution);

            var drops = new ExecutionWarningViewModel(new[]
            {
                new ExecutionWarningStatement(null, DestructiveStatementType.Drop, Selection.Empty),
                new ExecutionWarningStatement(null, DestructiveStatementType.Drop, Selection.Empty)
            });
            Assert.Equal("You're about to execute multiple DROP statements.", drops.WarningMessage);
            Assert.False(drops.HasTableName);
            Assert.Throws<Exception>(() => new ExecutionWarningViewModel(new IExecutionWarningStatement[0]));
        }
    }
}
