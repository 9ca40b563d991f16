using System;
using System.ComponentModel;
using System.Globalization;
using System.Resources;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Security.Cryptography;

namespace ZalriLio.Update
{
	/// <summary>
	/// Represents a request for a check for updates
	/// </summary>
    public class UpdateCheckRequest
    {
        string internalName, displayName;
        Version currentVersion;
        string licenseKey, machineID;
        bool startupCheck, test;
        /// <summary>
        /// This default applies only to requests built directly. CreateUpdateCheckRequest replaces
        /// it with the current UI culture name.
        /// </summary>
        string culture = "en-US";

        /// <summary>
        /// Gets or sets the name of the product.
        /// </summary>
        /// <value>The name of the product.</value>
        public string InternalName
        {
            set { internalName = value;  }
            get { return internalName; }
        }
        /// <summary>
        /// Gets or sets the display name.
        /// </summary>
        /// <value>The display name.</value>
        public string DisplayName
        {
            set { displayName = value;  }
            get { return displayName; }
        }
        /// <summary>
        /// Gets or sets the current version.
        /// </summary>
        /// <value>The current version.</value>
        public Version CurrentVersion
        {
            set { currentVersion = value; }
            get { return currentVersion; }
        }
        /// <summary>
        /// Gets or sets the license key.
        /// </summary>
        /// <value>The license key.</value>
        public string LicenseKey
        {
            set { licenseKey = value;  }
            get { return licenseKey; }
        }
        /// <summary>
        /// Gets or sets the machine ID.
        /// </summary>
        /// <value>The machine ID.</value>
        public string MachineID
        {
            set { machineID = value;  }
            get { return machineID; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether this instance is a startup check.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if startup check; otherwise, <c>false</c>.
        /// </value>
        public bool StartupCheck
        {
            set { startupCheck = value;  }
            get { return startupCheck; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether this instance is in test mode
        /// </summary>
        /// <value>
        ///   <c>true</c> if test; otherwise, <c>false</c>.
        /// </value>
        public bool TestMode
        {
            set { test = value;  }
            get { return test; }
        }
        /// <summary>
        /// Gets or sets the culture.
        /// </summary>
        /// <value>The culture.</value>
        public string Culture
        {
            set { culture = value;  }
            get { return culture; }
        }

        /// <summary>
        /// Empty names are rejected up front, because the service cannot match a product without an
        /// internal name and the dialogs need a display name.
        /// </summary>
        internal static UpdateCheckRequest CreateUpdateCheckRequest(string internalName, string displayName, string licenseKey, string machineID, Version version)
        {
            if (string.IsNullOrEmpty(internalName))
                throw new ArgumentNullException("internalName");

            if (string.IsNullOrEmpty(displayName))
                throw new ArgumentNullException("displayName");

            return new UpdateCheckRequest(){ InternalName = internalName, DisplayName = displayName, MachineID = machineID, LicenseKey = licenseKey, 
                CurrentVersion = version, TestMode = StaticMethods.IsInDebugMode(), Culture = CultureInfo.CurrentUICulture.Name };
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents the current <see cref="System.Object"/>.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents the current <see cref="System.Object"/>.
        /// </returns>
        public override string ToString()
        {
            // Uses the internal name, not the display name, so the output identifies the product
            // as the service knows it.
            return string.Format("{0} - {1}", InternalName, currentVersion);
        }
    }
}
