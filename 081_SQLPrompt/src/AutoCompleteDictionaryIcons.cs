using System.Drawing;
using System.Reflection;
using System.IO;

/// <summary>
/// AutoCompleteDictionaryIcons takes all the icons for sql prompt, and makes them readily available as .NET objects
/// </summary>
internal class AutoCompleteDictionaryIcons
{
    private static string[] iconNames = CompletionItem.IconNames();
    private static Icon[] icons = null;

    /// <summary>
    /// Loads library of icon from a particular directory in the resource directory
    /// </summary>
    private static void LoadIcons(string directory, Logger log)
    {
        // Each slot lines up with the icon name at the same index; a resource that fails to load
        // leaves its slot null.
        icons = new Icon[iconNames.Length];

        for (int iconNumber = 0; iconNumber < iconNames.Length; iconNumber++)
        {
            // Builds a manifest resource name such as
            // "ZalriLio.SQLPrompt.icons.{directory}.{name}.ico", so it only resolves while the
            // embedded files keep that namespace and folder layout.
            string resourceFile = string.Format("ZalriLio.SQLPrompt.icons.{0}.{1}.ico", directory, iconNames[iconNumber]);
            //get the assembly that contains these resources.
            Assembly thisAssembly = typeof (CompletionItem).Assembly;
            //this relies upon the namespace being called ZalriLio.SQLPrompt

            Stream iconFile = thisAssembly.GetManifestResourceStream(resourceFile);
            if (iconFile == null)
            {
                // A missing icon is logged and skipped rather than stopping the whole load.
                log.Write("Cannot load icon from {0}", resourceFile);
            } else
            {
                icons[iconNumber] = new Icon(iconFile);
            }
        }
    }

    public AutoCompleteDictionaryIcons()
    {
    }
}
