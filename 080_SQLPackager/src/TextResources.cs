/*
 * Looks up user-facing text by the name of a RESOURCES value, giving "???" when the name cannot be
 * found. The GetFormattedText overloads pack their arguments into an array and fill that text in
 * with String.Format.
 */
using System;
using System.Resources;
using System.Windows.Forms;
using ZalriLio.SQLPackager.Common;

internal class TextResources
{
    static ResourceManager resourceManager = new ResourceManager(typeof (TextResources));

    /// <summary>
    /// A key that is missing makes GetString return null, so "???" is returned. If the lookup
    /// throws, a message box is shown and "???" is still returned.
    /// </summary>
    public static string GetText(RESOURCES bem)
    {
        string returnText = "???";

        try
        {
            returnText = resourceManager.GetString(bem.ToString()) ?? returnText;
        }
        catch (Exception e)
        {
            MessageBox.Show(String.Format("Failed to find text resource '{0}'", bem.ToString()), e.Message);
        }

        return returnText;
    }

    /// <summary>
    /// When the lookup falls back to "???", that text has no placeholders, so the arguments are
    /// ignored.
    /// </summary>
    public static string GetFormattedText(RESOURCES bem, object[] refineType)
    {
        return (String.Format(GetText(bem), refineType));
    }

    public static string GetFormattedText(RESOURCES bem, object refineType)
    {
        return (GetFormattedText(bem, new[] {refineType}));
    }

    public static string GetFormattedText(RESOURCES bem, object refineType, object refineType2)
    {
        return (GetFormattedText(bem, new[] {refineType, refineType2}));
    }

    public static string GetFormattedText(RESOURCES bem, object refineType, object refineType2, object refineType3)
    {
        return (GetFormattedText(bem, new[] {refineType, refineType2, refineType3}));
    }
}
