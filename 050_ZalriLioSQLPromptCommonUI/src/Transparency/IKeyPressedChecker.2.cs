/*
 * Reports whether a given Windows Forms key is pressed.
 */
namespace ZalriLio.SQLPrompt.CommonUI.Transparency
{
    interface IKeyPressedChecker
    {
        bool IsKeyPressed(System.Windows.Forms.Keys key);
    }
}
