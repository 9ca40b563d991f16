/*
 * A toast notification displayed by a single Show call.
 */
namespace ZalriLio.SQLSourceControl.CommonUI.Forms;

internal interface IToastNotification
{
    void Show();
}
