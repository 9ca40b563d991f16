// Stands in for the licence's activation UI. The licensing wizard (LicensingForm and its pages)
// is out of the build for good (hidden strings), and activation goes to the licence server, which
// refuses. So DisplayUI shows nothing and never activates: it only tells the caller whether the
// licence is already activated.
namespace ZalriLio.Licensing.Client
{
    public partial class Licence
    {
        /// <summary>
        /// Opens the activation UI; true when the licence is activated afterwards. Here no UI is
        /// shown and nothing is activated, so this is true only for a licence already activated.
        /// </summary>
        public bool DisplayUI()
        {
            return Activated;
        }
    }
}
