/*
 * Configures the licence dialog for the command-line comparison tool. The constructor fills in the
 * Product details and loads the window icon from a resource embedded in this assembly. GetTextItem
 * supplies the dialog's captions by key.
 */
using ZalriLio.SQLToolsCommandLine.Licencing;
using System.Drawing;
using System.IO;

class DalbeBexLicenceDialog : ZalriLio.SQLToolsCommandLine.Licencing.LicenceDialog
{
    public DalbeBexLicenceDialog() : base()
    {
        Product = new Product(
            "SQL Compare", 
            ProductID.DalbeBex, 
            8, 
            00,
            "Blob2"
            );

        // retrieve the product's icon from the embedded resources.
        Stream iconStream = this.GetType().Assembly.GetManifestResourceStream("ZalriLio.DalbeBex.CommandLine.Product.ico");
        this.Icon = new Icon(iconStream);
    }

    protected override string GetTextItem(string name)
    {
        switch(name)
        {
            case "Title":
                return "SQL Compare Command Line";
            case "Welcome":
                return "Welcome to the SQL Compare Command Line from ZalriLio Software"; 
            case "Activate":
                return "Activate my copy of SQL Compare Command Line...";
            case "ReActivate":
                return "ReActivate my copy of SQL Compare Command Line...";
        }
        // Any key other than the four handled above yields null.
        return null;
    }
}
