using System;

namespace ZalriLio.SQLDataGenerator.Engine.Generators
{
    /// <summary>
    /// An interface which defines the data about a generator
    /// that allows the interface to display it.
    /// </summary>
    internal interface IGeneratorInfo
    {
        /// <summary>
        /// The Display name of the generator
        /// </summary>
        String DisplayName { get; }

        /// <summary>
        /// The category the generator belongs to, standard
        /// categories are standard, random and external, with
        /// external being for generators calling a web service or database
        /// but custom categories can be added too.
        /// </summary>
        String CategoryName { get; }

        /// <summary>
        /// A description for the generator
        /// </summary>
        String Description { get; }
    }
}
