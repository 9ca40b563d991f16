/*
 * Describes a SQL Server data source by server name, user name, password and an
 * integrated-security flag, and serves as the base of the database source. Subclasses change
 * behaviour through the virtual CreateNew, WriteProperties, Type and ElementName, so Clone,
 * WriteXml and ReadXml build and check against the derived type and element name. The password is
 * written after passing through PasswordProtector.Encrypt and is read back through
 * PasswordProtector.Decrypt.
 */
using System;
using System.Xml;
using App.Core;
using ZalriLio.SQLTools.UI.MyComparisonProjects.Util;

namespace DependencyTracker.Core
{
    internal class ServerSource : ISqlServerSource, IDataSource, IXmlNode
    {
        [DoNotCapture] private string password = string.Empty;
        private string serverName = string.Empty;
        [DoNotCapture] private string userName = string.Empty;
        private bool integratedSecurity;

        protected virtual ISqlServerSource CreateNew()
        {
            return new ServerSource();
        }

        protected virtual void WriteProperties(XmlTextWriter writer)
        {
            writer.WriteElementString("serverName", serverName);
            writer.WriteElementString("userName", userName);
            writer.WriteElementString("encryptedPassword", PasswordProtector.Encrypt(password));
            // Written as lowercase "true" or "false", which ReadXml reads back through BoolValue.
            writer.WriteElementString("integratedSecurity", integratedSecurity ? "true" : "false");
        }

        public virtual string ServerName
        {
            get => serverName;
            set => serverName = value;
        }

        public virtual bool IntegratedSecurity
        {
            get => integratedSecurity;
            set => integratedSecurity = value;
        }

        public virtual string UserName
        {
            [DoNotCaptureVariables]
            get => userName;
            [DoNotCaptureVariables]
            set => userName = value;
        }

        public virtual string Password
        {
            [DoNotCaptureVariables]
            get => password;
            [DoNotCaptureVariables]
            set => password = value;
        }

        public virtual ProjectType Type => ProjectType.SqlServer;

        [DoNotCaptureVariables]
        public virtual bool IsSameSource(IDataSource other)
        {
            // Type is virtual, so a server source and a database source report different types and
            // never match.
            if (other.Type != Type) return false;

            var source = other as ISqlServerSource;

            // A source that reports this Type but does not implement ISqlServerSource is rejected.
            // All four settings below must then be equal, compared as exact text.
            if (source == null) throw new ArgumentException("other");

            if (source.ServerName != ServerName ||
                source.IntegratedSecurity != IntegratedSecurity ||
                source.UserName != UserName ||
                source.Password != Password) return false;
            return true;
        }

        [DoNotCaptureVariables]
        public virtual IDataSource Clone()
        {
            // CreateNew is virtual, so a subclass receives an instance of its own type here and
            // can then copy its extra fields.
            var clone = (ServerSource)CreateNew();

            clone.ServerName = ServerName;
            clone.IntegratedSecurity = IntegratedSecurity;
            clone.UserName = UserName;
            clone.Password = Password;

            return clone;
        }

        public virtual string GetDisplayName()
        {
            return serverName;
        }

        public virtual string ElementName => "serverSourceBase";

        public virtual void WriteXml(XmlTextWriter writer)
        {
            writer.WriteStartElement(ElementName);
            WriteProperties(writer);
            writer.WriteEndElement();
        }

        public virtual void ReadXml(XmlElement element)
        {
            if (element.LocalName != ElementName) throw new ArgumentException();
            var reader = new XmlElementReader(element);

            serverName = reader.GetOrAddChild("serverName").Value;
            userName = reader.GetOrAddChild("userName").Value;
            // Files saved before the password was encrypted hold it as written, under "password".
            var encryptedPassword = reader.GetOrAddChild("encryptedPassword").Value;
            // If encryptedPassword holds any text, the password is its decrypted form and any
            // "password" element is ignored. An empty one falls back to that element's text.
            password = encryptedPassword.Length != 0 ? PasswordProtector.Decrypt(encryptedPassword) : reader.GetOrAddChild("password").Value;
            integratedSecurity = reader.GetOrAddChild("integratedSecurity").BoolValue;
        }
    }
}
