namespace ZalriLio.SQLDataGenerator.ExpressionGenerators.Regexp
{
    /// <summary>
    /// Code to insert into regular expression editor
    /// </summary>
    internal class Snippet
    {
        /// <summary>
        /// An expression with a description, for insertion into the editor.
        /// </summary>
        public Snippet(string expression, string description)
        {
            Expression = expression;
            Description = description;
        }

        public string Expression { get; private set; }
        public string Description { get; private set; }
    }
}
