/*
 * Semicolon spacing choices with explicit values 1 to 3, so reordering the members leaves their
 * numbers unchanged.
 */
namespace Format.Engine.Formatting.Options
{
    public enum SemicolonWhitespace
    {
        None = 1,
        SpaceBefore = 2,
        NewlineBefore = 3
    }
}
