/*
 * A byte-sized three-valued flag: False, True, or Unknown as 2.
 */
namespace ZalriLio.Util
{
  public enum TriState : byte
  {
    False = 0,
    True = 1,
    Unknown = 2,
  }
}
