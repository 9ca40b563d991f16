using System;

namespace ZalriLio.Shared.Utils.IO.Serialization {
	/// <summary>
	/// The EventArgs for a Resolution event, which happens when you ask the XmlSerializer to
	/// deserialize a type and it doesn't match the type that the given xml element contains.
	/// </summary>
	public class ResolutionEventHandlerArgs : EventArgs {
		private string m_Name;
		private Type m_Type;
		private bool m_HasBeenHandled;

		/// <summary>
		/// Constructs a new ResolutionEventHandlerArgs, in which the name passed is the string 
		/// representation of the type to be resolved to a Type object.
		/// </summary>
		/// <param name="name">The string representation of the type to be resolved.</param>
		public ResolutionEventHandlerArgs(string name) : this(name, null) {}

		/// <summary>
		/// Constructs a new ResolutionEventHandlerArgs, in which the type passed is the Type object
		/// to be resolved to a string.
		/// </summary>
		/// <param name="type">The Type object that needs to be resolved to a string.</param>
		public ResolutionEventHandlerArgs(Type type) : this(null, type) {}

		/// <summary>
		/// Constructs a new ResolutionEventHandlerArgs. The name passed is the string representation
		/// of the type to be resolved to a Type object. The type passed is the Type object to be
		/// resolved to a string. Whichever is not dispensable, is null.
		/// </summary>
		/// <param name="name">The string representation of the type to be resolved.</param>
		/// <param name="type">The Type object that needs to be resolved to a string.</param>
		public ResolutionEventHandlerArgs(string name, Type type) {
			// Either argument may be null; the single-argument constructors pass null for the side
			// not being resolved.
			m_Name = name;
			m_Type = type;
		}

		/// <summary>
		/// Flag indicating that the name resolution has been handled in its entirity, and that no
		/// furthur processing is necessary. If false, the resolver code will attempt to algorithmically
		/// process the resolution request in the presence of the given name or type where it recognises
		/// them. If true, the resolver code will not assist.
		/// </summary>
		public bool HasBeenHandled {
			get {
				return m_HasBeenHandled;
			} 
			// A handler sets this to true to stop the resolver code from trying its own resolution
			// afterwards.
			set {
				m_HasBeenHandled = value;
			}
		}

		/// <summary>
		/// The Type object requested for resolution to a string.
		/// </summary>
		public Type Type {
			get {
				return m_Type;
			} 
			// Settable so a handler can supply the resolved Type for a name.
			set {
				m_Type = value;
			}
		}

		/// <summary>
		/// The string represention of the name of the type requested for resolution to a Type
		/// object.
		/// </summary>
		public string Name {
			get {
				return m_Name;
			} 
			// Settable so a handler can supply the resolved name for a Type.
			set {
				m_Name = value;
			}
		}
	}
}
