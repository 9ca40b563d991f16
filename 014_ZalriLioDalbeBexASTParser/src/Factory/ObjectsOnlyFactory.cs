namespace ZalriLio.DalbeBex.ASTParser.Factory
{
    public sealed class ObjectsOnlyFactory : ObjectsOnlyFactoryBase
    {
        private ObjectsOnlyFactory(System.Type nodeType)
            : base(nodeType)
        {
        }

        /// <summary>
        ///     Used by external applications to perform a parse returning us referenced objects
        /// </summary>
        public static IStructureParser CreateParseStream(string sql, LexerOptions options, ISqlObjectReceiver receiver)
        {
            // ObjectsOnly and the receiver are set on the returned object, which may be the
            // delegating wrapper around the real parser.
            var factory = new ObjectsOnlyFactory(typeof(Syntax.Element));
            var parser = CreateParseStream(sql, options, factory);
            parser.ObjectsOnly = true;
            parser.ObjectReceiver = receiver;
            return parser;
        }
    }
}
