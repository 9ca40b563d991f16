/*
 * Declares a parameterless callback delegate and a workflow status event-handler delegate.
 */
namespace Workflow
{
  internal delegate void VoidCallback();

  internal delegate void StatusEventHandler2(object sender, WorkflowStateEventArgs e);
}
