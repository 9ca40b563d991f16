/*
 * Keeps a set of message strings that are loaded once from StringTable2 and exposed as public
 * static fields. The static constructor runs before any field is first read, so every field
 * already holds its text when it is used. Of these fields, the shown code reads only
 * ConnectFailureMessage, which ServiceEngineBase reports when the activation server cannot be
 * reached.
 */
using App.Resources;

namespace App.Licensing.Activation2;

internal static class ServiceMessages
{
    public static string? ResourceString0;
    public static string? ResourceString1;
    public static string? ResourceString2;
    public static string? ResourceString3;
    public static string? ResourceString4;
    public static string? ResourceString5;
    public static string? ResourceString6;
    /// <summary>
    /// ServiceEngineBase.ExecuteRequest reports this message for an unparsable service URL or a
    /// WebException whose status is ConnectFailure.
    /// </summary>
    public static string? ConnectFailureMessage;
    public static string? ResourceString8;
    public static string? ResourceString9;
    public static string? ResourceString10;
    public static string? ResourceString11;
    public static string? ResourceString12;
    public static string? ResourceString13;
    public static string? ResourceString14;
    public static string? ResourceString15;
    public static string? ResourceString16;
    public static string? ResourceString17;

    /// <summary>
    /// Each cast to string? throws if the table returns a non-string object, and that failure makes
    /// the whole type unusable.
    /// </summary>
    static ServiceMessages()
    {
        ResourceString0 = (string?)StringTable2.bxm();
        ResourceString1 = (string?)StringTable2.bxn();
        ResourceString2 = (string?)StringTable2.bxo();
        ResourceString3 = (string?)StringTable2.bxp();
        ResourceString4 = (string?)StringTable2.bxq();
        ResourceString5 = (string?)StringTable2.ReadTextAt191532Len656();
        ResourceString6 = (string?)StringTable2.ReadTextAt184254Len106();
        ConnectFailureMessage = (string?)StringTable2.ReadTextAt181326Len84();
        ResourceString8 = (string?)StringTable2.ReadTextAt180306Len370();
        ResourceString9 = (string?)StringTable2.ReadTextAt175030Len358();
        ResourceString10 = (string?)StringTable2.ReadTextAt170104Len342();
        ResourceString11 = (string?)StringTable2.ReadTextAt165264Len354();
        ResourceString12 = (string?)StringTable2.ReadTextAt64828Len338();
        ResourceString13 = (string?)StringTable2.ReadTextAt155284Len364();
        ResourceString14 = (string?)StringTable2.ReadTextAt150030Len402();
        ResourceString15 = (string?)StringTable2.ReadTextAt47548Len842();
        ResourceString16 = (string?)StringTable2.ReadTextAt132928Len90();
        ResourceString17 = (string?)StringTable2.ReadTextAt131352Len246();
    }
}
