namespace ZalriLio.SqlServer.SharedGUI.ViewModels.ApplicationSettings
{
  /// <summary>
  /// View model representing a available SQL ediotor that will show in a combobox.
  /// </summary>
  public class SqlEditorComboBoxItem
  {
    /// <summary>
    /// Name must equal an external editor's Name, because Save and OnSqlEditorChanged look the
    /// editor up by it.
    /// </summary>
    public SqlEditorComboBoxItem(string name, bool availible)
    {
      Name = name;
      Availible = availible;
    }

    public string Name { get; }

    public bool Availible { get; }
  }
}
