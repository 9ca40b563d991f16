/*
 * Resolves a location into a returned string plus an out list of references, and normalizes
 * location strings.
 */
namespace Adapters
{
    using System.Collections.Generic;

    internal interface IReferenceResolver
    {
        string ResolveReferences(string location, out List<string> references);
        string NormalizeLocation(string location);
    }
}
