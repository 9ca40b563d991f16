/*
 * Holds email server settings (host, port, credentials, sender address and an encryption setting)
 * and raises EmailSettingsChanged whenever a property setter runs. The internal constructor
 * normalises missing values and assigns the fields directly, so no event fires during
 * construction. Callers that change several properties can wrap the changes in BeginEdit and
 * EndEdit, so listeners get one notification at the end instead of one per setter.
 */
using System;

namespace ZalriLio.SQLBackup.Engine
{
    public class EmailSettings
    {
        internal EmailSettings(string host, string port, string userName, string password, string fromAddress,
                               string encryption)
        {
            if (string.IsNullOrEmpty(host))
            {
                m_host = string.Empty;
            }
            else
            {
                m_host = host;
            }

            // A null or empty port defaults to 25. Any int.Parse failure, such as "abc" or
            // "99999999999", is caught and also gives 25, so construction never fails on the port.
            if (string.IsNullOrEmpty(port))
            {
                m_port = 25;
            }
            else
            {
                try
                {
                    m_port = int.Parse(port);                   
                }
                catch
                {
                    m_port = 25;
                }
            }

            if (string.IsNullOrEmpty(userName))
            {
                m_userName = string.Empty;
            }
            else
            {
                m_userName = userName;
            }

            if (string.IsNullOrEmpty(password))
            {
                m_password = string.Empty;
            }
            else
            {
                m_password = password;
            }

            // The address is built from the already-normalised host, so an empty host yields
            // "SQLBackup@" with nothing after the @.
            if (string.IsNullOrEmpty(fromAddress))
            {
                m_fromAddress = string.Format("SQLBackup@{0}", m_host);
            }
            else
            {
                m_fromAddress = fromAddress;
            }

            // Stored as given, so unlike the other string fields it can remain null.
            m_Encryption = encryption;
        }

        public string Host
        {
            get { return m_host; }
            // Setters skip the normalisation the constructor applies, and they raise the event
            // even when the new value equals the old one.
            set
            {
                m_host = value;
                OnEmailSettingsChanged();
            }
        }

        public string Encryption
        {
            get { return m_Encryption; }
            set
            {
                m_Encryption = value;
                OnEmailSettingsChanged();
            }
        }

        public int Port
        {
            get { return m_port; }
            set
            {
                m_port = value;
                OnEmailSettingsChanged();
            }
        }

        public string UserName
        {
            get { return m_userName; }
            set
            {
                m_userName = value;
                OnEmailSettingsChanged();
            }
        }

        public string Password
        {
            get { return m_password; }
            set
            {
                m_password = value;
                OnEmailSettingsChanged();
            }
        }

        public string FromAddress
        {
            get { return m_fromAddress; }
            set
            {
                m_fromAddress = value;
                OnEmailSettingsChanged();
            }
        }

        public event EventHandler EmailSettingsChanged;

        /// <summary>
        /// Call this if you're going to change a whole load of parameters in a row, to defer the EmailSettingsChanged event until you call EndEdit
        /// </summary>
        public void BeginEdit()
        {
            // A plain flag, not a counter, so the first EndEdit ends any number of nested
            // BeginEdit calls.
            m_supressEventNotification = true;
        }

        /// <summary>
        /// Finish EmailSettingsChanged event deferral initiated by call to BeginEdit
        /// </summary>
        public void EndEdit()
        {
            m_supressEventNotification = false;
            // Fires once if a handler is attached, even when nothing changed during the edit.
            OnEmailSettingsChanged();
        }

        private void OnEmailSettingsChanged()
        {
            // While suppressed, changes are dropped rather than queued, and the single call from
            // EndEdit stands in for them.
            if (EmailSettingsChanged != null && m_supressEventNotification == false)
                EmailSettingsChanged.Invoke(this, EventArgs.Empty);
        }

        private bool m_supressEventNotification;
        private string m_Encryption;
        private string m_fromAddress;
        private string m_host;
        private string m_password;
        private int m_port;
        private string m_userName;
    }
}
