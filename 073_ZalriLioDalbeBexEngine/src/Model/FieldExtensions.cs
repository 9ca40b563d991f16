/*
 * Extension that wraps a field in a full-text add-column statement, targeting its table or view's
 * fully qualified name and passing along the syntax flag and options.
 */
namespace ZalriLio.DalbeBex.Engine.Model
{
    internal static class FieldExtensions
    {
        public static Deployment.SqlScriptStatements.FullText.AlterFullTextIndexAddColumnStatement GetFullTextIndexStatement(this IField field, Options options, bool supportsFulltextAlterSyntax)
        {
            return new Deployment.SqlScriptStatements.FullText.AlterFullTextIndexAddColumnStatement(field, field.TableOrView.FullyQualifiedName, supportsFulltextAlterSyntax, options);
        }
    }
}
