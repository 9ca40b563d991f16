/*
 * Builds a new product-information object for the licensing client on each call. It uses the
 * application's product code, versionless name and major version only, the versioned purchase and
 * product-info URLs, and a fixed trial blurb.
 */
using ZalriLio.SQLSourceControl.ProductInformation;
using ZalriLio.SQLSourceControl.Resources.CommonUI.Urls;

namespace ZalriLio.SQLSourceControl.CommonUI.Licensing
{
    internal static class ProductInformationFactory
    {
        public static Zalrilio.Client.Common.Domain.ProductInformation Create()
        {
            return new Zalrilio.Client.Common.Domain.ProductInformation
            {
                ProductCode = SscApplication.ProductCode,
                ProductName = SscApplication.VersionlessProductName,
                MajorVersion = SscApplication.ProductVersion.Major,
                BuyNowUrl = VersionedUrls.PurchasePage,
                FindOutMoreUrl = VersionedUrls.ProductInfoPage,
                ProductTrialBlurb = "Thank you for evaluating SQL Source Control."
            };
        }
    }
}
