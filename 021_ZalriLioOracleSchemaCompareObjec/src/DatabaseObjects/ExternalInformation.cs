/*
 * Holds the settings of an external table: access driver, default directory, access parameters,
 * locations and reject limit.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
    internal sealed class ExternalInformation : IExternalInformation
    {
        private string m_ExternalAccessParameters;

        #region IExternalInformation Members

        public string ExternalAccessDriver { get; set; }

        public string ExternalDefaultDirectory { get; set; }

        public string ExternalAccessParameters
        {
            get { return m_ExternalAccessParameters; }
            // Trims on set so surrounding whitespace is never stored, while null stays null; e.g.
            // "  X  " is stored as "X".
            set { m_ExternalAccessParameters = value == null ? null : value.Trim(); }
        }

        public IDictionary<string, string> ExternalLocations { get; set; }

        public decimal? ExternalRejectLimit { get; set; }
        #endregion
    }
}
