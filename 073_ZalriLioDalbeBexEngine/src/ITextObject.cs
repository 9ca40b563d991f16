namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// An object whose definition is SQL text: procedures, functions, views, triggers, rules and
    /// defaults.
    /// </summary>
    internal interface ITextObject
    {
        string Text { get; }
    }
}
