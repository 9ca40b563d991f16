/*
 * Pairs a SQL Server version with its display text. ToString returns that text, so list controls
 * that render items through ToString show it.
 */
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;

namespace ZalriLio.SqlServer.SharedGUI.Services
{
    public class SqlVersionViewModel
    {
        private readonly string _displayString;
        public SqlVersionViewModel(SqlVersion version, string displayString)
        {
            Version = version;
            _displayString = displayString;
        }

        public SqlVersion Version { get; }

        public override string ToString()
        {
            return _displayString;
        }
    }
}
