/*
 * Declares a managed view of a COM window object. Code that holds one can read or change the
 * window's position, size, visibility, caption and docking state, focus or close it, and reach its
 * document, project and selection. Every member is forwarded by the runtime to the underlying COM
 * object instead of being implemented in managed code.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ZalriLio.Profiler.VSLaunch
{
	/// <summary>
	/// ComImport with this Guid binds the interface to an existing COM interface identifier. Calls
	/// through the vtable follow declaration order, so inserting, removing or reordering members
	/// would send later calls to the wrong slot.
	/// </summary>
	[ComImport, TypeLibType((short)4160), Guid("0BEAB46B-4C07-4F94-A8D7-1626020E4E53")]
	public interface Window
	{
		/// <summary>
		/// Each DispId is the dispatch identifier that late-bound callers use to reach the member,
		/// whatever its position, and it must match the COM side.
		/// </summary>
		[DispId(2)]
		object Collection
		{
			// The result is a raw COM interface pointer wrapped in an object, so callers must cast
			// it to the interface they need.
			[MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)]
			[DispId(2)]
			get;
		}
		[DispId(0x6a)]
		bool Visible
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(0x6a)]
			get;
			// The In attribute sends the new value to the COM object only, and nothing is copied
			// back.
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			[DispId(0x6a)]
			set;
		}
		[DispId(0x65)]
		int Left
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(0x65)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			[DispId(0x65)]
			set;
		}
		[DispId(0x67)]
		int Top
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(0x67)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			[DispId(0x67)]
			set;
		}
		[DispId(0x69)]
		int Width
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(0x69)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			[DispId(0x69)]
			set;
		}
		[DispId(0x6b)]
		int Height
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(0x6b)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			[DispId(0x6b)]
			set;
		}
		/// <summary>
		/// This is typed as object rather than an enum, so callers pass and receive the boxed COM
		/// value and must know its meaning themselves.
		/// </summary>
		[DispId(0x6d)]
		object WindowState
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(0x6d)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			[DispId(0x6d)]
			set;
		}
		[MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc((short) 0x40), DispId(0x6f)]
		void SetFocus();
		[DispId(0x70)]
		object Type { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x70), TypeLibFunc((short) 0x40)] get; }
		[MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc((short) 0x41), DispId(0x71)]
		void SetKind([In] object eKind);
		[DispId(0x74)]
		object LinkedWindows
		{
			[MethodImpl(MethodImplOptions.InternalCall), DispId(0x74)] [return: MarshalAs(UnmanagedType.Interface)]
			get;
		}
		/// <summary>
		/// It returns this same interface type, so callers can walk from frame to frame without
		/// casting.
		/// </summary>
		[DispId(0x75)]
		Window LinkedWindowFrame
		{
			[MethodImpl(MethodImplOptions.InternalCall), DispId(0x75)] [return: MarshalAs(UnmanagedType.Interface)]
			get;
		}
		[MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc((short) 0x41), DispId(0x76)]
		void Detach();
		[MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc((short) 0x41), DispId(0x77)]
		void Attach([In] int lWindowHandle);
		/// <summary>
		/// The window handle is exposed as a 32-bit int, the same kind of value that Attach takes.
		/// </summary>
		[DispId(120)]
		int HWnd { [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc((short) 0x40), DispId(120)] get; }
		[DispId(0x79)]
		string Kind
		{
			[MethodImpl(MethodImplOptions.InternalCall), DispId(0x79)] [return: MarshalAs(UnmanagedType.BStr)]
			get;
		}
		[DispId(0x7a)]
		string ObjectKind
		{
			[MethodImpl(MethodImplOptions.InternalCall), DispId(0x7a)] [return: MarshalAs(UnmanagedType.BStr)]
			get;
		}
		[DispId(0x7b)]
		object Object
		{
			[MethodImpl(MethodImplOptions.InternalCall), DispId(0x7b)] [return: MarshalAs(UnmanagedType.IDispatch)]
			get;
		}
		/// <summary>
		/// This indexer is keyed by a string naming the data wanted and returns an IDispatch
		/// object.
		/// </summary>
		[DispId(0x7c)]
		object this[string bstrWhichData]
		{
			[MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc((short) 0x40), DispId(0x7c)] [return: MarshalAs(UnmanagedType.IDispatch)]
			get;
		}
		[DispId(0x7d)]
		object ProjectItem
		{
			[MethodImpl(MethodImplOptions.InternalCall), DispId(0x7d)] [return: MarshalAs(UnmanagedType.Interface)]
			get;
		}
		[DispId(0x7e)]
		object Project
		{
			[MethodImpl(MethodImplOptions.InternalCall), DispId(0x7e)] [return: MarshalAs(UnmanagedType.Interface)]
			get;
		}
		[DispId(0x7f)]
		object DTE
		{
			[MethodImpl(MethodImplOptions.InternalCall), DispId(0x7f)] [return: MarshalAs(UnmanagedType.Interface)]
			get;
		}
		[DispId(0x80)]
		object Document
		{
			[MethodImpl(MethodImplOptions.InternalCall), DispId(0x80)] [return: MarshalAs(UnmanagedType.Interface)]
			get;
		}
		[DispId(0x81)]
		object Selection
		{
			[MethodImpl(MethodImplOptions.InternalCall), DispId(0x81)] [return: MarshalAs(UnmanagedType.IDispatch)]
			get;
		}
		[DispId(130)]
		bool Linkable
		{
			[MethodImpl(MethodImplOptions.InternalCall), DispId(130)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			[DispId(130)]
			set;
		}
		[MethodImpl(MethodImplOptions.InternalCall), DispId(0x83)]
		void Activate();
		/// <summary>
		/// SaveChanges is optional with a default of 2, so callers that omit it pass that value to
		/// the COM side.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall), DispId(0x84)]
		void Close([In, Optional, DefaultParameterValue(2)] object SaveChanges);
		/// <summary>
		/// DispId 0 makes Caption the default member, which a late-bound call without a member name
		/// reaches.
		/// </summary>
		[DispId(0)]
		string Caption
		{
			[MethodImpl(MethodImplOptions.InternalCall), DispId(0)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			[DispId(0)]
			set;
		}
		/// <summary>
		/// The array is passed by reference, so the callee may replace the caller's array variable.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall), DispId(0x85)]
		void SetSelectionContainer(ref object[] Objects);
		[DispId(0x87)]
		bool IsFloating
		{
			[MethodImpl(MethodImplOptions.InternalCall), DispId(0x87)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			[DispId(0x87)]
			set;
		}
		[DispId(0x88)]
		bool AutoHides
		{
			[MethodImpl(MethodImplOptions.InternalCall), DispId(0x88)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			[DispId(0x88)]
			set;
		}
		/// <summary>
		/// The picture is marshaled as a VARIANT, not as an interface pointer.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall), DispId(0x8a)]
		void SetTabPicture([MarshalAs(UnmanagedType.Struct)] object Picture);
		[DispId(0x8b)]
		object ContextAttributes
		{
			[MethodImpl(MethodImplOptions.InternalCall), DispId(0x8b)] [return: MarshalAs(UnmanagedType.Interface)]
			get;
		}
	}
}
