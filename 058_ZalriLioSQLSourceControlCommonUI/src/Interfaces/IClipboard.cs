/*
 * Clipboard abstraction with one operation, setting text.
 */
namespace ZalriLio.SQLSourceControl.CommonUI.Interfaces;

internal interface IClipboard
{
    void SetText(string text);
}
