namespace Settings
{
  internal delegate void ConnectionEventHandler(object sender, OptionsChangedEventArgs e);

  /// <summary>
  /// Failed and Cancelled are both end states.
  /// </summary>
  internal enum ConnectionStage
  {
    NotStarted = 0,
    Connecting = 1,
    Connected = 2,
    Failed = 3,
    Cancelled = 4,
    // The two kinds of options change that a project's diagram handles (ProjectDiagram's
    // onOptionsChanged reads them from OptionsChangedEventArgs.Type).
    FileGroupVisibility = 5,
    ConstraintVisibility = 6,
  }
}
