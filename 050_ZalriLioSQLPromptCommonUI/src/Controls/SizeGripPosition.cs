/*
 * Names the form corner a SizeGrip drags, which sets its image, cursor and moving edges.
 */
namespace ZalriLio.SQLPrompt.CommonUI.Controls
{
    public enum SizeGripPosition
    {
        TopLeft,
        TopRight,
        /// <summary>
        /// The grip's default, and the only corner that never moves the form's position.
        /// </summary>
        BottomRight,
        BottomLeft
    }
}
