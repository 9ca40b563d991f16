namespace Format.Engine.Formatting.CommentTags
{
    /// <summary>
    /// A tag read from a comment token that tells the formatter something about the code after it.
    /// </summary>
    internal interface ICommentTag
    {
    }
}
