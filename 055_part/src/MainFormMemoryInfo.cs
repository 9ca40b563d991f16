using System;
using System.Collections;

public partial class MainForm
{
    /// <summary>
    /// Fills the memory-info combo, as it opens, with one entry per kind of content in the mapped
    /// process and its total size; with nothing mapped it keeps the single placeholder entry.
    /// </summary>
    private void UpdateMemoryInfoOptions() {
        IEngineHost host = _app.GetService(typeof(IEngineHost)) as IEngineHost;
        if (host == null || !host.Engine.IsAttached) {
            AddMemoryInfoOption();
            return;
        }

        MemoryRegionCollection regions = host.Engine.VirtualMemory.MemoryRegionsByType;
        if (regions.Count == 0) {
            AddMemoryInfoOption();
            return;
        }

        ArrayList names = new ArrayList();
        Hashtable totals = new Hashtable();
        for (int i = 0; i < regions.Count; i++) {
            MemoryRegionInfo region = regions[i];
            string name = string.Format("{0}\\{1}", region.ContentType, region.ContentSubType);
            if (!totals.ContainsKey(name)) {
                names.Add(name);
                totals[name] = 0L;
            }
            totals[name] = (long)totals[name] + region.Extent;
        }

        _memoryInfoEdit.Items.Clear();
        foreach (string name in names) {
            _memoryInfoEdit.Items.Add(new DevExpress.XtraEditors.Controls.ImageComboBoxItem(string.Format("{0}: {1:N0} KB", name, (long)totals[name] / 1024)));
        }
        _memoryInfo.Refresh();
    }

    /// <summary>
    /// The chosen entry is shown in the status bar.
    /// </summary>
    private void _memoryInfo_EditValueChanged(object sender, EventArgs e) {
        if (_memoryInfo.EditValue != null)
            _status.Caption = _memoryInfo.EditValue.ToString();
    }
}
