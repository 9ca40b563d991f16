namespace Zalrilio.Client.Common.Domain
{
    /// <summary>
    /// The product a program asks the activation client about: its name, code and version.
    /// </summary>
    public class ProductInformation
    {
        public string ProductName { get; set; }

        public int ProductCode { get; set; }

        public int MajorVersion { get; set; }

        public int MinorVersion { get; set; }

        public string ProductDisplayName { get; set; }

        public string ProductTrialBlurb { get; set; }

        public string FindOutMoreUrl { get; set; }

        public string BuyNowUrl { get; set; }

        /// <summary>
        /// The host product edition this copy is used inside (a licence's usage constraint
        /// "inMicrosoftProduct"); null when not inside one.
        /// </summary>
        public string MicrosoftProduct { get; private set; }

        /// <summary>
        /// A copy of this product information tagged with the host edition it runs inside.
        /// </summary>
        public ProductInformation InMicrosoftProduct(string edition)
        {
            var copy = (ProductInformation)MemberwiseClone();
            copy.MicrosoftProduct = edition;
            return copy;
        }
    }
}
