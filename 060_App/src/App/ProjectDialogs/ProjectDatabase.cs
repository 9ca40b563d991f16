/*
 * Reads and writes one project database login as a projectDatabase XML element of the project
 * configuration. Reading builds the login from the element's attributes and decrypts the stored
 * password. Writing emits the same attributes, and the encrypted password only when asked, so the
 * two methods round-trip through the same attribute names and the "true"/"false" spelling of the
 * flags.
 */
using System.Xml;
using App.Core;
using App.Dependencies;
using DependencyTracker.Core;
using ZalriLio.Util;

namespace App.ProjectDialogs
{
    internal class ProjectDatabase : Login
    {
        private static readonly ResourceStrings resourceStrings = AppHost.CreateResourceStrings("Projects.ProjectDatabase");

        public ProjectDatabase()
        {
        }

        public ProjectDatabase(
            string i, 
            string d, 
            bool b, 
            string u, 
            string p, 
            bool e) : base(i, d, b, u, p, e)
        {
        }

        /// <summary>
        /// The root element's name in the project configuration file
        /// </summary>
        public static string XmlElementName
        {
            get => "projectDatabase";
        }
        
        /// <summary>
        /// Loads a project database from XML
        /// </summary>
        /// <param name="configLine">XML element that describes a project database
        /// </param>
        [DoNotCaptureVariables]
        public static ProjectDatabase ReadProjectDatabase(XmlElementReader configLine)
        {
            // Any other element yields null instead of an exception, so callers must check the
            // result.
            if (configLine.LocalName != XmlElementName)
            {
                return null;
            }
            var projectDatabase = new ProjectDatabase();
            projectDatabase.Instance = configLine["instance"];
            projectDatabase.Database = configLine["database"];
            // Only the exact text "false" turns integrated security off; any other value read for
            // the attribute leaves it on.
            projectDatabase.UseIntegratedSecurity = configLine["integratedSecurity"] != "false";
            projectDatabase.UserName = configLine["userName"];
            // If decryption fails, the setter is never reached, so Password keeps its initial
            // empty string and loading goes on after the warning, which names the instance and
            // database.
            try
            {
                projectDatabase.Password = PasswordProtector.Decrypt(configLine["password"]);
            }
            catch (PasswordDecryptionException exception)
            {
                AppHost.AddWarningMessage(
                    string.Format(
                        ProjectDatabase.resourceStrings["ErrorDecryptingPasswordInstanceXDBY"],
                        (object) projectDatabase.Instance, (object) projectDatabase.Database),
                    null,
                    exception
                );
            }

            // Same rule as integratedSecurity: the login is enabled unless the attribute reads
            // exactly "false".
            projectDatabase.Enabled = (configLine["enabled"] != "false");
            return projectDatabase;
        }

        /// <summary>
        /// Outputs this project database as part of a project configuration XML document
        /// </summary>
        [DoNotCaptureVariables]
        public void WriteXml(XmlTextWriter xmlTextWriter, bool savePassword)
        {
            xmlTextWriter.WriteStartElement(XmlElementName);
            xmlTextWriter.WriteAttributeString("instance", Instance);
            xmlTextWriter.WriteAttributeString("database", Database);
            xmlTextWriter.WriteAttributeString("integratedSecurity",
                (UseIntegratedSecurity ? "true" : "false"));
            xmlTextWriter.WriteAttributeString("userName", UserName);
            // When savePassword is false the attribute is left out entirely, so the password is
            // not stored in the file at all.
            if (savePassword)
            {
                xmlTextWriter.WriteAttributeString("password", PasswordProtector.Encrypt(Password));
            }

            // Writes the flags as "true"/"false", matching the comparisons against "false" in
            // ReadProjectDatabase.
            xmlTextWriter.WriteAttributeString("enabled", (Enabled ? "true" : "false"));
            xmlTextWriter.WriteEndElement();
        }
    }
}
