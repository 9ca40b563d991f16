/*
 * Adds a Split Table entry to the Object Explorer context menu. AppliesTo offers it only for table
 * nodes while the licence is enabled. The action reads the node's connection, table name and
 * schema, and starts the split-table wizard through a fresh SplitTableCommandAction.
 */
using ZalriLio.SqlPrompt.Core.Licensing;
using EngineOptions = ZalriLio.SqlPrompt.Engine.EngineOptions;
using ZalriLio.SqlPrompt.Shell;
using ZalriLio.SqlPrompt.Shell.Api;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.SqlPrompt.Shell.ObjectExplorer;
using ZalriLio.SQLPrompt.CommonUI.Editor;
using ZalriLio.SQLPrompt.CommonUI.Plugins.Services;
using ZalriLio.SQLPrompt.CommonUI.Refactor.SplitTable;

namespace ZalriLio.SQLPrompt.CommonUI.Commands
{
    public sealed class SplitTableItem : ObjectExplorerMenuItemBase
    {
        private readonly EngineOptions _engineOptions;
        private readonly IQueryWindowFactory _queryWindowFactory;
        private readonly IConnectionFactory _connectionFactory;

        public SplitTableItem(IDteAddinServices services, IObjectExplorer objectExplorer, ILicence licence, EngineOptions engineOptions, IQueryWindowFactory queryWindowFactory, IConnectionFactory connectionFactory)
            : base(services, objectExplorer, licence, "SplitTable")
        {
            _engineOptions = engineOptions;
            _queryWindowFactory = queryWindowFactory;
            _connectionFactory = connectionFactory;
        }

        public override string ItemText => "Split Table...";

        public override bool AppliesTo(IObjectExplorerNode node)
        {
            if (!Licence.Enabled)
                return false;

            // Only object nodes carry the DatabaseObject read below, so other node kinds are
            // rejected first.
            if (!(node is IObjectExplorerObjectNode objectNode))
                return false;

            return objectNode.DatabaseObject.Type == SsmsObjectType.Table;
        }

        protected override void OnUIThreadAction(IObjectExplorerNode node)
        {
            // The direct cast relies on the node having passed AppliesTo's object-node check; any
            // other node type throws InvalidCastException here.
            var objectNode = (IObjectExplorerObjectNode)node;
            var connectionProperties = objectNode.ConnectionProperties;
            // A new action is built for each invocation from the injected factories and engine
            // options.
            var action = new SplitTableCommandAction(_connectionFactory, _engineOptions, _queryWindowFactory);
            action.RunSplitTableWizard(connectionProperties, objectNode.DatabaseObject.Name, objectNode.DatabaseObject.Schema);
        }
    }
}
