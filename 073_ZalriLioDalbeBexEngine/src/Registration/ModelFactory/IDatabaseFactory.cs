/*
 * Fills a database model from its DatabaseSource, with separate calls for object owners and case
 * information.
 */
using System.ComponentModel;

namespace ZalriLio.DalbeBex.Engine.Registration.ModelFactory
{
    public interface IDatabaseFactory
    {
        void Populate(DBPopulationOptions popOptions);
        void PopulateObjectOwners();

        /// <summary>
        /// EditorBrowsable Never hides LightWeightPopulate from IntelliSense listings, but it stays
        /// callable.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        void LightWeightPopulate(DBPopulationOptions popOptions);

        DatabaseSource DatabaseSource { get; }
        void PopulateCaseInformationExternal(LiveConnectionInstructions lci);
    }
}
