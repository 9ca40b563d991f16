/*
 * Host the code runs from; FromSSMS is the zero value and so the default.
 */
namespace ZalriLio.SQLSourceControl.CommonUI.Initialization;

public enum HostApplication
{
    FromSSMS,
    FromCompare
}
