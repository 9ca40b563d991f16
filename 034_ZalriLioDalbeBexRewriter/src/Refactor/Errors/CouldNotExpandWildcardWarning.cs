/*
 * Warning for a wildcard that could not be expanded because no columns were found for an object,
 * whose display text is stored as passed in.
 */
namespace ZalriLio.DalbeBex.Rewriter.Refactor.Errors
{
    public sealed class CouldNotExpandWildcardWarning : Warning
    {
        public CouldNotExpandWildcardWarning(string failedObject)
        {
            FailedObject = failedObject;
        }

        public override string Message => "Could not expand a wildcard";

        public override string Details => $"A wildcard could not be expanded as no columns could be found for {FailedObject}";

        public string FailedObject { get; }
    }
}
