namespace ZalriLio.SQLSourceControl.UI.WPF.ViewModels.ComparisonOptions
{
    /// <summary>
    /// One option's check box in the comparison options dialog (written from the callers).
    /// </summary>
    public class ComparisonOptionViewModel
    {
        public ComparisonOptionViewModel(string name, bool enabled)
        {
            Name = name;
            Enabled = enabled;
        }

        public string Name { get; }

        public bool Enabled { get; set; }
    }
}
