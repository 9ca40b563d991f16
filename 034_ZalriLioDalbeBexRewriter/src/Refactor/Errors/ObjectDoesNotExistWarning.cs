/*
 * Reports, as a Warning rather than an Error, an object that could not be found: the constructor
 * keeps the given name, Message returns fixed resource text, and Details fills that name into a
 * resource template.
 */
namespace ZalriLio.DalbeBex.Rewriter.Refactor.Errors
{
    public sealed class ObjectDoesNotExistWarning : Warning
    {
        private readonly string m_FailedObject;

        public ObjectDoesNotExistWarning(string failedObject)
        {
            this.m_FailedObject = failedObject;
        }

        public override string Message
        {
            get { return Messages.ObjectDoesNotExistWarning; }
        }

        public override string Details
        {
            get
            {
                // string.Format fills the template's placeholder with the stored name; a null name
                // formats as an empty string.
                return string.Format(Messages.ObjectDoesNotExistWarningDetail, m_FailedObject);
            }
        }

        public string FailedObject
        {
            get { return m_FailedObject; }
        }
    }
}
