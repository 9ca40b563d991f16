namespace ZalriLio.SQLSourceControl.CommonUI.Interfaces;

/// <summary>
/// Turns stored times into the user's local time, bound by SscMainModule; nothing in the tree
/// calls a member of it.
/// </summary>
public interface ILocalTimeConverter
{
}
