using System;
using System.Text;
using ZalriLio.Profiler.Base;
using ZalriLio.Profiler.Interop;

namespace ZalriLio.Profiler.IISSupport
{
    /// <summary>
    /// Holds information on a version of IIS.
    /// </summary>
    public class MutableIisVersionInfo : IIisVersionInfo, ICloneable
    {
        private IisVersionNumber _versionNumber;
        private bool _legacyCompatibilityMode;
        private bool _isAutoDetected;
        private bool _isVerified;
        private TriState _isEnabled;



        /// <summary>
        /// Initializes a new instance of the <see cref="MutableIisVersionInfo"/> class.
        /// </summary>
        public MutableIisVersionInfo()
        {
        }

        /// <summary>
        /// Initializes an instance of <see cref="MutableIisVersionInfo"/>.
        /// </summary>
        /// <param name="versionNumber">The version of IIS.</param>
        /// <param name="legacyCompatibilityMode">Whether the version of IIS is running in compatibility mode.</param>
        /// <param name="isAutoDetected">Whether this version of IIS has been auto-detected.</param>
        /// <param name="isVerified">Whether this version has been verified.</param>
        /// <param name="isEnabled">The enabled state of this version.</param>
        public MutableIisVersionInfo(IisVersionNumber versionNumber, bool legacyCompatibilityMode, bool isAutoDetected,
            bool isVerified, ZalriLio.Profiler.Base.TriState isEnabled)
        {
            _versionNumber = versionNumber;
            _legacyCompatibilityMode = legacyCompatibilityMode;
            _isAutoDetected = isAutoDetected;
            _isVerified = isVerified;
            _isEnabled = isEnabled;
        }

        /// <summary>
        /// The version of IIS.
        /// </summary>
        public IisVersionNumber VersionNumber { get { return _versionNumber; } set { _versionNumber = value; } }
        
        /// <summary>
        /// Is IIS running in compatibility mode?
        /// </summary>
        public bool LegacyCompatibilityMode { get { return _legacyCompatibilityMode; } set { _legacyCompatibilityMode = value; } }

        /// <summary>
        /// Is this an auto-detected version of IIS?
        /// </summary>
        public bool IsAutoDetected { get { return _isAutoDetected; } set { _isAutoDetected = value; } }

        /// <summary>
        /// Has this version of IIS been verified in some way, generally a 
        /// HTTP GET request is made to the server.
        /// </summary>
        public bool IsVerified { get { return _isVerified; } set { _isVerified = value; } }

        /// <summary>
        /// Is this version of IIS enabled?  <see cref="ZalriLio.Profiler.Base.TriState.Unknown"/> is returned if
        /// the version is unable to determine whether or not IIS is enabled.
        /// </summary>
        public ZalriLio.Profiler.Base.TriState IsEnabled { get { return _isEnabled; } set { _isEnabled = value; } }

        #region ICloneable Members

        /// <summary>
        /// Makes a copy of this object.
        /// </summary>
        /// <returns>A copy of this object.</returns>
        public object Clone()
        {
            // The copy is a DefaultIisVersionInfo rather than a MutableIisVersionInfo, so callers
            // must not cast the result back to this class.
            return new DefaultIisVersionInfo(_versionNumber, _legacyCompatibilityMode, _isAutoDetected,
                _isVerified, _isEnabled);
        }
        #endregion

        /// <summary>
        /// Returns a text description of this version of IIS.
        /// </summary>
        /// <returns>A text description of this version of IIS.</returns>
        public override string ToString()
        {
            StringBuilder text = new StringBuilder();

            text.Append("IIS ");
            // NotInstalled and any unlisted value return a fixed phrase at once, skipping the mode
            // and detection suffixes below.
            switch (_versionNumber)
            {
                case IisVersionNumber.IIS50:
                    text.Append("5.0");
                    break;
                case IisVersionNumber.IIS51:
                    text.Append("5.1");
                    break;
                case IisVersionNumber.IIS6:
                    text.Append("6");
                    break;
                case IisVersionNumber.IIS7:
                    text.Append("7");
                    break;
                case IisVersionNumber.NotInstalled:
                    return  "IIS not installed";
                default:
                    return "Unknown IIS version";
            }

            // Only IIS 6 and IIS 7 have a named legacy mode; for 5.0 and 5.1 the flag adds nothing
            // to the text.
            if (_legacyCompatibilityMode)
            {
                switch (_versionNumber)
                {
                    case IisVersionNumber.IIS6:
                        text.Append(" - IIS 5 isolation mode");
                        break;
                    case IisVersionNumber.IIS7:
                        text.Append(" - IIS 6 compatibility mode");
                        break;
                }
            }

            // Verification and enabled state are reported only for auto-detected versions; for a
            // version added by hand they never appear.
            if (_isAutoDetected)
            {
                text.Append(" (Auto-detected)");
                if (!_isVerified)
                    text.Append(" (Not verified)");

                // True adds nothing, so an enabled, verified, auto-detected IIS 7 reads "IIS 7
                // (Auto-detected)".
                switch (_isEnabled)
                {
                    case TriState.True:
                        break;
                    case TriState.False:
                        text.Append(" (Disabled)");
                        break;
                    // Any value other than True or False is treated like Unknown.
                    case TriState.Unknown:
                    default:
                        text.Append(" (Possibly disabled)");
                        break;
                }
            }

            return text.ToString();
        }

        #region IEquatable<IIisVersionInfo> Members

        /// <summary>
        /// Indicates whether this instance is equal to another instance.
        /// </summary>
        /// <param name="other">Another <see cref="MutableIisVersionInfo"/> instance.</param>
        public bool Equals(IIisVersionInfo other)
        {
            // Equality looks only at the version number and legacy mode, so two instances
            // differing in auto-detection, verification or enabled state still compare equal.
            return other != null && (_versionNumber == other.VersionNumber &&
                _legacyCompatibilityMode == other.LegacyCompatibilityMode);
        }
        #endregion

        #region object overrides

        /// <summary>
        /// Indicates whether this instance is equal to another <see cref="MutableIisVersionInfo"/>
        /// </summary>
        /// <param name="obj">The other <see cref="MutableIisVersionInfo"/>.</param>
        public override bool Equals(object obj)
        {
            // Any IIisVersionInfo implementation, not only this class, can compare equal; a
            // non-matching type or null gives false.
            return Equals(obj as IIisVersionInfo);
        }

        /// <summary>
        /// Returns a hashcode for this version of IIS.
        /// </summary>
        /// <returns>A hashcode for this version of IIS.</returns>
        public override int GetHashCode()
        {
            // The hash uses only the version number and legacy mode, the same fields Equals
            // compares.
            return (int)_versionNumber ^ (_legacyCompatibilityMode ? 1 : 0);
        }
        #endregion
    }
}
