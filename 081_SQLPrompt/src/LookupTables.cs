/*
 * Two process-wide static hashtables, not initialized here, so they start null.
 */
using System.Collections;


internal class LookupTables
{
    internal static Hashtable CandidateCache;
    internal static Hashtable ObjectCache;
}
