/*
 * Filter-choosing control that holds the current IDifferenceFilter, raises FilterListChanged,
 * handles tab navigation itself and is populated for a given SQL Server version.
 */
using System;
using ZalriLio.SQLToolsUI.Common;

namespace ZalriLio.SQLToolsUI.ApplicationHandling
{
    public interface IFilterChooserControl : IControl
    {
        event EventHandler FilterListChanged;
        IDifferenceFilter Filter { get; set; }
        bool ProcessTabKey(bool forward);
        void Populate(ZalriLio.Shared.SQL.Server.SQLVersion version);
        void ShowFilterPanel(bool show);
        IFilterTopPanel FilterTopPanel { get; }
    }
}
