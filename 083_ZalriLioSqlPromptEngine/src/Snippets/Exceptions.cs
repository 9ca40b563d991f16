using System;
using System.Runtime.Serialization;

namespace ZalriLio.SqlPrompt.Engine.Snippets
{
	/// <summary>
	/// An exception thrown by a <see cref="SnippetManager"/>.
	/// </summary>
	[Serializable]
	public abstract class SnippetManagerException : SqlPromptEngineException
	{
		/// <summary>
		/// Marked non-serialized, so an exception restored from a serialized stream always reports
		/// a null Manager; only the instance that was thrown in-process keeps the reference.
		/// </summary>
		[NonSerialized]
		private SnippetManager m_manager;

		internal SnippetManagerException(SnippetManager manager)
		{
			m_manager = manager;
		}

		internal SnippetManagerException(string message, SnippetManager manager) : base (message)
		{
			m_manager = manager;
		}

		internal SnippetManagerException(string message, Exception innerException, SnippetManager manager) : base (message, innerException)
		{
			m_manager = manager;
		}

		/// <summary>
		/// Rebuilds only the base exception state; the manager cannot be recovered because it was
		/// never written.
		/// </summary>
		internal SnippetManagerException(SerializationInfo info, StreamingContext context) : base (info, context) { }

		/// <summary>
		/// The <see cref="SnippetManager"/> that threw the exception.
		/// </summary>
		public SnippetManager Manager { get { return m_manager; } }
	}

	/// <summary>
	/// An exception thrown by a <see cref="SnippetManager"/> in relation to a particular Snippet.
	/// </summary>
	[Serializable]
	public abstract class SnippetException : SnippetManagerException, ISerializable
	{
		private string m_shortcut;

		protected SnippetException(SnippetManager manager, string shortcut) : base(manager)
		{
			m_shortcut = shortcut;
		}

		protected SnippetException(string message, SnippetManager manager, string shortcut) : base(message, manager)
		{
			m_shortcut = shortcut;
		}

		protected SnippetException(string message, Exception innerException, SnippetManager manager, string shortcut) :
			base(message, innerException, manager)
		{
			m_shortcut = shortcut;
		}

		/// <summary>
		/// Must read the same "Shortcut" key that GetObjectData writes, or deserialization throws
		/// for a missing entry.
		/// </summary>
		internal SnippetException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			// A null shortcut round-trips as null, since AddValue stores it and GetString returns
			// it unchanged.
			m_shortcut = info.GetString("Shortcut");
		}

		/// <summary>
		/// The shortcut associated with the error.
		/// </summary>
		public string Shortcut { get { return m_shortcut; } }

		/// <summary>
		/// Provides further details on the <see cref="SnippetException"/>.
		/// </summary>
		/// <param name="info">Serialization information for the <see cref="SnippetException"/></param>
		/// <param name="context">Context from which the serialization call originated.</param>
		[System.Security.Permissions.SecurityPermission(
			System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		[System.Security.Permissions.SecurityPermission(
			System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Checked before writing so a null info fails with an argument error rather than a
			// null reference inside AddValue.
			if (info == null) throw new ArgumentNullException("info");
			info.AddValue("Shortcut", m_shortcut);
			// The base call must still run after adding the shortcut so the message and inner
			// exception are serialized too.
			base.GetObjectData(info, context);
		}
	}

	/// <summary>
	/// An exception thrown if a particular Snippet is already defined.
	/// </summary>
	[Serializable]
	public class DuplicateSnippetException : SnippetException
	{
		internal DuplicateSnippetException(SnippetManager manager, string shortcut) : base(manager, shortcut){}

		internal DuplicateSnippetException(string message, SnippetManager manager, string shortcut) : base(message, manager, shortcut){}

		internal DuplicateSnippetException(string message, Exception innerException, SnippetManager manager, string shortcut) :
			base(message, innerException, manager, shortcut) { }

		/// <summary>
		/// Derived types add no fields, so this constructor only forwards to let the formatter find
		/// a deserialization constructor on the concrete type.
		/// </summary>
		internal DuplicateSnippetException(SerializationInfo info, StreamingContext context) : base(info, context) { }
	}

	/// <summary>
	/// An exception thrown if a particular Snippet is not defined.
	/// </summary>
	[Serializable]
	public class NoSuchSnippetException : SnippetException
	{
		internal NoSuchSnippetException(SnippetManager manager, string shortcut) : base(manager, shortcut){}

		internal NoSuchSnippetException(string message, SnippetManager manager, string shortcut) : base(message, manager, shortcut){}

		internal NoSuchSnippetException(string message, Exception innerException, SnippetManager manager, string shortcut) :
			base(message, innerException, manager, shortcut) { }

		/// <summary>
		/// Forwards for the same reason, so NoSuchSnippetException can also be deserialized as its
		/// own type.
		/// </summary>
		internal NoSuchSnippetException(SerializationInfo info, StreamingContext context) : base(info, context) { }
	}
}
