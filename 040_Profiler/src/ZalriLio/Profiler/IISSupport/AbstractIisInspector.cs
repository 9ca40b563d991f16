/*
 * Sets out the shared parts of IIS inspection: an abstract inspector base that holds default
 * version results and keeps the first error message, a read-only version-info class that forwards
 * to an inner mutable one, an abstract factory, and the exception types for IIS failures. Concrete
 * inspectors supply the answers on OS support, installation and version. The default version-info
 * objects describe the unknown and not-installed cases.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using ZalriLio.Profiler.Base;
using ZalriLio.Profiler.BaseExceptions;
using ZalriLio.Profiler.IISSupport;

internal abstract class IisInspectorBase : IIisInspector
{
    /// <summary>
    /// Both defaults report every flag false and IsEnabled as TriState.False. Subclasses may
    /// replace them through the protected setters.
    /// </summary>
    private IIisVersionInfo _UnknownIisVersionInfo = new DefaultIisVersionInfo(IisVersionNumber.Unknown, false, false, false, TriState.False);
    private IIisVersionInfo _IisNotInstalledInfo = new DefaultIisVersionInfo(IisVersionNumber.NotInstalled, false, false, false, TriState.False);
    private string m_FriendlyErrorMessage;

    public abstract bool IsIisSupportedOnInstalledOS { get; }
    public abstract TriState IsIisInstalled { get; }

    public IIisVersionInfo UnknownIisVersionInfo
    {
        get { return _UnknownIisVersionInfo; }
        protected set { _UnknownIisVersionInfo = value; }
    }
    public IIisVersionInfo IisNotInstalledInfo
    {
        get { return _IisNotInstalledInfo; }
        protected set { _IisNotInstalledInfo = value; }
    }

    public string FriendlyErrorMessage
    {
        get { return m_FriendlyErrorMessage; }
        protected set { m_FriendlyErrorMessage = value; }
    }
    public abstract IIisVersionInfo GetInstalledIisVersionInfo();
    public abstract IList<IIisVersionInfo> GetAllPossibleIisVersionInfos();

    /// <summary>
    /// Only the first message is kept, and later calls are ignored once one is set, whereas the
    /// protected setter overwrites unconditionally.
    /// </summary>
    protected void SetFriendlyErrorMessage(string message)
    {
        if (this.FriendlyErrorMessage == null)
        {
            this.FriendlyErrorMessage = message;
        }
    }
}

namespace ZalriLio.Profiler.IISSupport
{
    public class DefaultIisVersionInfo : AbstractIisVersionInfo
    {
        /// <summary>
        /// Created in the constructor and never handed out by this class; every property reads from
        /// it.
        /// </summary>
        private readonly MutableIisVersionInfo m_Wrapped;

        public DefaultIisVersionInfo(IisVersionNumber versionNumber, bool legacyCompatibilityMode, bool isAutoDetected, bool isVerified, TriState isEnabled)
        {
            m_Wrapped = new MutableIisVersionInfo(versionNumber,
                legacyCompatibilityMode,
                isAutoDetected,
                isVerified,
                isEnabled);
        }

        #region IIisVersionInfo Members

        public override IisVersionNumber VersionNumber
        {
            get { return this.m_Wrapped.VersionNumber; }
        }

        public override bool LegacyCompatibilityMode
        {
            get { return this.m_Wrapped.LegacyCompatibilityMode; }
        }

        public override bool IsAutoDetected
        {
            get { return this.m_Wrapped.IsAutoDetected; }
        }

        public override bool IsVerified
        {
            get { return this.m_Wrapped.IsVerified; }
        }

        public override TriState IsEnabled
        {
            get { return this.m_Wrapped.IsEnabled; }
        }

        /// <summary>
        /// The copy comes from the wrapped instance's Clone, not from a new DefaultIisVersionInfo.
        /// </summary>
        public override object Clone()
        {
            return this.m_Wrapped.Clone();
        }

        public override string ToString()
        {
            return this.m_Wrapped.ToString();
        }

        #endregion

        #region IEquality Members

        /// <summary>
        /// Compares the wrapped instance with other as given, so the result follows the wrapped
        /// type's equality.
        /// </summary>
        public bool Equals(IIisVersionInfo other)
        {
            return this.m_Wrapped.Equals(other);
        }

        public override bool Equals(object obj)
        {
            // Objects that are not IIisVersionInfo reach the typed overload as null.
            return this.Equals(obj as IIisVersionInfo);
        }


        /// <summary>
        /// The hash comes from the same wrapped instance that decides equality.
        /// </summary>
        public override int GetHashCode()
        {
            return this.m_Wrapped.GetHashCode();
        }
        #endregion
    }

    public abstract class AbstractIisInspectorFactory : IIisInspectorFactory
    {
        #region IIisInspectorFactory Members

        public abstract IIisInspector CreateIisInspector();

        #endregion
    }

    #region AbstractIisVersionInfo classes
    /// <summary>
    /// Exposes the version facts as read-only abstract properties plus Clone.
    /// </summary>
    public abstract class AbstractIisVersionInfo : IIisVersionInfo, ICloneable
    {
        #region IIisVersionInfo Members

        public abstract IisVersionNumber VersionNumber { get; }

        public abstract bool LegacyCompatibilityMode { get; }

        public abstract bool IsAutoDetected { get; }

        public abstract bool IsVerified { get; }

        public abstract TriState IsEnabled { get; }

        #endregion

        #region ICloneable Members

        public abstract object Clone();

        #endregion
    } 
    #endregion

    #region Exception classes
    /// <summary>
    /// Abstract base for IIS errors. Its constructors are internal, so only this assembly can
    /// derive from it or create it.
    /// </summary>
    [Serializable]
    public abstract class IisException : PerformanceProfilerException
    {
        internal IisException()
        {
        }

        internal IisException(string message) : base(message)
        {
        }

        internal IisException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Deserialization constructor, needed so the serializable exception can be rebuilt from
        /// SerializationInfo.
        /// </summary>
        internal IisException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }

    /// <summary>
    /// Concrete IIS exception. Like the base, all four of its constructors are internal, including
    /// the deserialization one.
    /// </summary>
    [Serializable()]
    public class CouldNotDetermineInstalledIisVersionException : IisException
    {
        internal CouldNotDetermineInstalledIisVersionException()
        {
        }

        internal CouldNotDetermineInstalledIisVersionException(string message) : base(message)
        {
        }

        internal CouldNotDetermineInstalledIisVersionException(string message, Exception innerException) : base(message, innerException)
        {
        }

        internal CouldNotDetermineInstalledIisVersionException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }

    #endregion
}
