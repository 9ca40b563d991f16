/*
 * Describes one product's possible conflicts: folder paths, affected programs, programs not to
 * check and an optional feature. The constructor stores each argument as given, with no null
 * checks. Feature and ProductIdentifier are writable fields, while the three collections are
 * get-only.
 */
using System.Collections.Generic;
using ZalriLio.Installer.Model.Interfaces.Product;

namespace ZalriLio.Installer.Model
{
    public class PotentialConflicts
    {
        public string Feature;
        public IProductIdentifier ProductIdentifier;

        public PotentialConflicts(IProductIdentifier productIdentifier, IEnumerable<string> folderPaths, IEnumerable<string> affectedPrograms, IEnumerable<string> programsNotToCheck, string feature = null)
        {
            ProductIdentifier = productIdentifier;
            FolderPaths = folderPaths;
            AffectedPrograms = affectedPrograms;
            ProgramsNotToCheck = programsNotToCheck;
            Feature = feature;
        }
        public IEnumerable<string> FolderPaths { get; }
        public IEnumerable<string> AffectedPrograms { get; }
        public IEnumerable<string> ProgramsNotToCheck { get; }
    }
}
