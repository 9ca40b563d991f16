using System;
using System.Collections;
using System.Collections.Generic;
using ZalriLio.Legacy.Serialization;

namespace ZalriLio.SQLDataGenerator.Engine.Generators.Manager
{
    /// <summary>
    /// Contains information about a generator
    /// </summary>
    public class GeneratorDetails : IZalriLioSerializable, IGeneratorInfo
    {
        public GeneratorDetails()
        {
        }

        public GeneratorDetails(Type generatorType, String categoryName, String displayName, String description,
                                IDictionary<String, object> generatorPropertyBag)
        {
            GeneratorType = generatorType;

            // Lookup is by runtime type; Deserialize does the reverse by name, so a type must be
            // registered in the manager in both directions to round-trip.
            var typeName = GeneratorTypeManager.TypeManager[generatorType];

            GeneratorTypeName = typeName;
            DisplayName = displayName;
            Description = description;
            CategoryName = categoryName;

            // The dictionary is stored by reference, so later changes by the caller are visible
            // here.
            GeneratorPropertyBag = generatorPropertyBag;
        }

        /// <summary>
        /// Gets the name of the generator type. Generators are matched on strings, not types.
        /// </summary>
        /// <value>The name of the generator type.</value>
        public String GeneratorTypeName { get; private set; }

        /// <summary>
        /// Gets a list of properties for the generator.
        /// </summary>
        /// <value>The generator property bag.</value>
        public IDictionary<String, Object> GeneratorPropertyBag { get; private set; }

        /// <summary>
        /// Gets the type of the generator (as a runtime <see cref="Type"/>).
        /// </summary>
        /// <value>The type of the generator.</value>
        public Type GeneratorType { get; private set; }

        /// <summary>
        /// Gets the display name.
        /// </summary>
        /// <value>The display name.</value>
        public String DisplayName { get; private set; }

        /// <summary>
        /// Gets the description of the generator.
        /// </summary>
        /// <value>The description.</value>
        public String Description { get; private set; }

        /// <summary>
        /// Gets the category name for the generator.
        /// </summary>
        /// <value>The name of the category.</value>
        public String CategoryName { get; private set; }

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

            AddTypes(formatter);

            if (nVersionId == 1)
            {
                GeneratorTypeName = formatter.ReadString("GeneratorTypeName");
                DisplayName = formatter.ReadString("DisplayName");
                Description = formatter.ReadString("Description");
                CategoryName = formatter.ReadString("CategoryName");
                // The cast requires the formatter to return a concrete Dictionary<string, object>,
                // which the registration in AddTypes enables; any other dictionary type throws
                // InvalidCastException.
                GeneratorPropertyBag =
                    (Dictionary<String, Object>)formatter.ReadDictionary("GeneratorProperties");

                // GeneratorType is not written to the stream; it is rebuilt from the stored name,
                // so renaming a registered type name breaks projects saved with the old name.
                GeneratorType = GeneratorTypeManager.TypeManager[GeneratorTypeName];
                bResult = true;
            }
            // For unknown versions all properties keep their previous values and false is
            // returned.
            return bResult;
        }

        /// <summary>
        /// Writes all persistent data to a structure.
        /// </summary>
        /// <param name="formatter">The structure to write the data to.</param>
        public void Serialize(ISerializeFormatter formatter)
        {
            AddTypes(formatter);

            formatter.Write("GeneratorTypeName", GeneratorTypeName);
            formatter.Write("DisplayName", DisplayName);
            formatter.Write("Description", Description);
            formatter.Write("CategoryName", CategoryName);
            // Cast to the non-generic IDictionary to pick the formatter's dictionary overload
            // instead of another Write overload.
            formatter.Write("GeneratorProperties", (IDictionary)GeneratorPropertyBag);
        }

        /// <summary>
        /// Adds the types to the formatter.
        /// </summary>
        /// <param name="formatter">The formatter.</param>
        private static void AddTypes(ISerializeFormatter formatter)
        {
            // The name strings are part of the stored format; changing them makes earlier saved
            // files unreadable. GeneratorFeatures is registered so feature objects inside the
            // property bag can be restored.
            formatter.AddType("Dictionary<string, object>", typeof(Dictionary<String, Object>));
            formatter.AddType("GeneratorFeatures", typeof(GeneratorFeatures));
        }
    }
}
