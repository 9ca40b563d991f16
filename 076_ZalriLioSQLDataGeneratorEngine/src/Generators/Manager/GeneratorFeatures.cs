using System;
using ZalriLio.Legacy.Serialization;

namespace ZalriLio.SQLDataGenerator.Engine.Generators.Manager
{
    /// <summary>
    /// Contains flags representing various aspects of the functionality of a generator
    /// </summary>
    public class GeneratorFeatures : IZalriLioSerializable
    {
        public GeneratorFeatures()
        {
        }

        /// <summary>
        /// The parameter name is kept as written; it sets the only flag this class stores.
        /// </summary>
        public GeneratorFeatures(bool supportsUniquness)
        {
            Uniqueness = supportsUniquness;
        }

        public bool Uniqueness { get; private set; }

        /// <summary>
        /// Gets the version number of this object. Increment this for each release.
        /// </summary>
        /// <value><list><para>
        /// Version 1: Initial release
        /// </para></list></value>
        /// <remarks>
        /// If you transport this class to programs with a different versionId, you need
        /// to implement backwards compatibility on your own.
        /// </remarks>
        public int Version
        {
            // Bump this when the stored field set changes, and keep a branch in Deserialize for
            // every older number.
            get { return 1; }
        }

        /// <summary>
        /// Reads the data from a structure. It's usually some sort of char * buffer.
        /// </summary>
        /// <param name="nVersionId">The version identifier.</param>
        /// <param name="formatter">Reference to the structure.</param>
        /// <returns>
        ///   <see langword="true" /> if deserializing went without problems, otherwise <see langword="false" />.
        /// </returns>
        public bool Deserialize(int nVersionId, ISerializeFormatter formatter)
        {
            bool bResult = false;

            // Types are registered before reading so the formatter can resolve type names met in
            // the data; it currently registers nothing.
            AddTypes(formatter);

            // Any version other than 1 leaves Uniqueness unchanged and returns false.
            if (nVersionId == 1)
            {
                Uniqueness = formatter.ReadBool("Uniqueness");
                bResult = true;
            }
            return bResult;
        }

        /// <summary>
        /// Writes all persistent data to a structure.
        /// </summary>
        /// <param name="formatter">The structure to write the data to.</param>
        public void Serialize(ISerializeFormatter formatter)
        {
            // Registration happens on write too, so both directions see the same type table.
            AddTypes(formatter);

            formatter.Write("Uniqueness", Uniqueness);
        }

        /// <summary>
        /// Adds the types to the formatter.
        /// </summary>
        /// <param name="formatter">The formatter.</param>
        private static void AddTypes(ISerializeFormatter formatter)
        {
        }
    }
}
