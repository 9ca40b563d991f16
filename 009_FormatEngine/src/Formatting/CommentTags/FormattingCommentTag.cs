/*
 * Records whether formatting should continue after a formatting on or off comment.
 */
namespace Format.Engine.Formatting.CommentTags
{
    internal class FormattingCommentTag : ICommentTag
    {
        public FormattingCommentTag(bool continueFormatting)
        {
            ContinueFormatting = continueFormatting;
        }

        public bool ContinueFormatting { get; private set; }
    }
}
