/*
 * A two-value toggle state, with Off as 0 and On as 1.
 */
namespace ToggleStates
{
  internal enum ToggleState
  {
    Off = 0,
    On = 1,
  }
}
