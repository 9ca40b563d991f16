/*
 * Holds two shared static hashtables, null until some code assigns them.
 */
using System.Collections;

internal class LicenseCaches
{
	internal static Hashtable primaryCache;
	internal static Hashtable secondaryCache;
}
