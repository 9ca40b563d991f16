using System;

namespace ZalriLio.DalbeBex.Engine
{
	/// <summary>
	/// Optional parameters that control database population
	/// </summary>
	[Flags]
	[ZalriLio.DalbeBex.Engine.SmartAssembly.DoNotObfuscateType]
	public enum DBPopulationOptions
	{
		/// <summary>
		/// By default the following DBPopulationOptions are used:
		/// DatabaseCaseSensitivity | DatabaseCollation | IncludeViewColumnDetails
		/// </summary>
        Defaults = 0,
		/// <summary>
		/// Options used are intended for use with comparing data
		/// </summary>
        ForDataCompare = 1,
		/// <summary>
		/// Excludes the ASSEMBLY_FILE data from the results
		/// </summary>
        ExcludeAssemlyFiles = 2,
		/// <summary>
		/// Makes the database case sensitive
		/// </summary>
        DatabaseCaseSensitivity = 4,
		/// <summary>
		/// Uses the database collation
		/// </summary>
        DatabaseCollation = 8,
		/// <summary>
		/// Includes the definition of views in an ASCII format in the text information
		/// </summary>
        IncludeViewColumnDetails = 64,
		/// <summary>
		/// Excludes Object Dependency data from the results
		/// </summary>
        ExcludeObjectDependencies = 128,
		/// <summary>
		/// If set encrypted SP, View, Function and Trigger definition text will be decrypted.
		/// Only works on non-worksgroup versions of sql server 2000
		/// </summary>
        DecryptPost2kEncryptedObjects = 256,
        /// <summary>
        /// Bit 512 is free of the others; new members need an unused power of two.
        /// </summary>
        ExcludeMemoryOptimizedTables = 512,
    }
}
