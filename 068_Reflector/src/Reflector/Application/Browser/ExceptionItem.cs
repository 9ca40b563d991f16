/*
 * Tree node that shows an error message with a fixed icon; the message is both its stored Value
 * and its label, and Write emits it as plain text without a language writer.
 */
namespace Reflector.Application.Browser;

using Reflector.CodeModel;

internal class ExceptionItem : AssemblyBrowserItem
{
    public string Message
    {
        get => (string)this.Value;
        set
        {
            this.Value = value;
            this.Text = value;
            this.ImageIndex = this.SelectedImageIndex = 166;
            return;
        }
    }

    public override void Write(IFormatter formatter, ILanguage language, ILanguageWriterConfiguration configuration)
    {
        formatter.Write(this.Message);
    }
}
