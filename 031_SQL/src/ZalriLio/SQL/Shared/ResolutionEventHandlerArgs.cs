using System;
using System.ComponentModel;

namespace ZalriLio.SQL.Shared
{
	/// <summary>
	/// Event arguments used to specify type resolution.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class ResolutionEventHandlerArgs : EventArgs
	{
		private string _name;
		private Type _type;
		/// <summary>
		/// A handler sets this to stop further resolution; it starts false.
		/// </summary>
		private bool _handled = false;

		/// <summary>
		/// Initializes an instance of the <see cref="ZalriLio.SQL.Shared.ResolutionEventHandlerArgs" /> class.
		/// 
		/// </summary>
		/// <param name="name"></param>
		/// <returns>N/A</returns>
		public ResolutionEventHandlerArgs(string name) : this(name, null)
		{
		}

		/// <summary>
		/// Initializes an instance of the <see cref="ZalriLio.SQL.Shared.ResolutionEventHandlerArgs" /> class.
		/// 
		/// </summary>
		/// <param name="type"></param>
		/// <returns>N/A</returns>
		public ResolutionEventHandlerArgs(Type type) : this(null, type)
		{
		}

		/// <summary>
		/// Initializes an instance of the <see cref="ZalriLio.SQL.Shared.ResolutionEventHandlerArgs" /> class.
		/// 
		/// </summary>
		/// <param name="name"></param><param name="type"></param>
		/// <returns>N/A</returns>
		public ResolutionEventHandlerArgs(string name, Type type)
		{
			// Depending on the constructor, either the name or the type is null, and a handler
			// fills in the other.
			_name = name;
			_type = type;
		}

		/// <summary>
		/// Gets or sets the has been resolved.
		/// </summary>
		/// <value>The has been resolved.</value>
		public bool HasBeenHandled
		{
			get
			{
				return _handled;
			}
			set
			{
				_handled = value;
			}
		}

		/// <summary>
		/// Gets or sets the type.
		/// </summary>
		/// <value>The type.</value>
		public Type Type
		{
			get
			{
				return _type;
			}
			set
			{
				_type = value;
			}
		}

		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		/// <value>The name.</value>
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				_name = value;
			}
		}
	}
}
