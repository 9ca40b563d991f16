/*
 * Lists drag modes, with None at -1 and the others numbered from 0.
 */
namespace ZalriLio.DependencyViewer.Graph
{
  public enum DragBehaviour
  {
    None = -1,
    Scroll = 0,
    Zoom = 1,
    Select = 2,
    AddSelect = 3,
  }
}
