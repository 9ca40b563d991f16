/*
 * Finds every running Visual Studio instance registered in the COM running object table and
 * switches on the add-in named "Reflector.Connect" in each one. GetMSDEVFromGIT collects the
 * matching running objects, and KickAllTheVss casts each to the nested DTE interface, walks its
 * AddIns collection and sets Connected on the match. A failure anywhere in a pass makes the whole
 * pass start over after a 50 ms pause, for at most five passes. The nested ComImport interfaces
 * declare only the members this code needs to reach those objects.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;

namespace Reflector.AddinInstallation
{
	internal class VsAddinKicker
	{
		/// <summary>
		/// The int result is an HRESULT that the caller does not read; only the out table is used.
		/// </summary>
		[DllImport("ole32.dll")]
		private static extern int GetRunningObjectTable(int reserved, out UCOMIRunningObjectTable prot);

		[DllImport("ole32.dll")]
		private static extern int CreateBindCtx(int reserved, out UCOMIBindCtx ppbc);

		[STAThread]
		private static ArrayList GetMSDEVFromGIT()
		{
			ArrayList vss = new ArrayList();
			UCOMIRunningObjectTable rot;
			GetRunningObjectTable(0, out rot);

			UCOMIEnumMoniker moniker;
			rot.EnumRunning(out moniker);
			moniker.Reset();

			int fetched;
			UCOMIMoniker[] objects = new UCOMIMoniker[1];
			// Next returns 0 only when it fetched the one requested moniker, so any other result
			// ends the walk.
			while(moniker.Next(1, objects, out fetched) == 0)
			{
				UCOMIBindCtx bctx;
				// A new bind context is made for each moniker because GetDisplayName needs one.
				CreateBindCtx(0, out bctx);

				// An entry that fails to give its name or to bind is skipped, so the rest are still read.
				try
				{
					string name;
					objects[0].GetDisplayName(bctx, null, out name);

					// Plain substring test, so any display name containing this text anywhere is
					// accepted.
					if (name.IndexOf("!VisualStudio.DTE") != -1)
					{
						object runningObject;
						rot.GetObject(objects[0], out runningObject);
						vss.Add(runningObject);
					}
				}
				catch (COMException)
				{
				}
			}

			return vss;
		}

		public static void KickAllTheVss()
		{
			// Starts with five attempts; see the private overload for how they are used up.
			KickAllTheVss(5);
		}

		/// <summary>
		/// Each failed pass sleeps 50 ms and calls itself with one fewer attempt; zero ends it
		/// silently. For example, 5 fails, then 4, down to 1; a failure in pass 1 calls with 0,
		/// which returns.
		/// </summary>
		private static void KickAllTheVss(int attempts)
		{
			if (attempts == 0)
				return;

			// This catch also takes the rethrows from the inner catch, so one bad add-in restarts
			// the whole pass, including instances already handled.
			try
			{
				foreach (object vs in GetMSDEVFromGIT())
				{
					DTE dte = (DTE) vs;
					AddIns addIns = dte.AddIns;
					// The COM collection is indexed from 1, so i runs from 1 to Count inclusive.
					for(int i = 1;i <= addIns.Count;i++)
					{
						// On the last attempt (attempts == 1) an error on one add-in is swallowed,
						// so the loop still reaches the rest instead of giving up.
						try { AddIn ai = addIns.Item(i); if (ai.Name == "Reflector.Connect") ai.Connected = true; }
						catch(Exception) { if (attempts > 1) throw; }
					}
				}
			}
			catch(Exception) { Thread.Sleep(50); KickAllTheVss(attempts - 1); return; }
		}

		/// <summary>
		/// The cast to DTE and the AddIns property bind through these Guid values. Calls go through
		/// COM interop using the members as declared, so keep their order and attributes as they
		/// are.
		/// </summary>
		[DefaultMemberAttribute("Item"), ComImportAttribute(), GuidAttribute("50590801-D13E-4404-80C2-5CA30A4D0EE8"), TypeLibTypeAttribute(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
		public interface AddIns : IEnumerable
		{
			[DispId(0), MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			AddIn Item([In, MarshalAs(UnmanagedType.Struct)] object index);
			[DispId(2)]
			object Parent { [DispId(2), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
			[DispId(40)]
			int Count { [DispId(40), MethodImpl(MethodImplOptions.InternalCall)] get; }
		}

		[ComImportAttribute(), Guid("53A87FA1-CE93-48BF-958B-C6DA793C5028"), TypeLibTypeAttribute(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual), DefaultMemberAttribute("Description")]
		public interface AddIn
		{
			[DispId(0)]
			string Description
			{
				[DispId(0), MethodImpl(MethodImplOptions.InternalCall)]
				[return: MarshalAs(UnmanagedType.BStr)]
				get;
				[DispId(0), MethodImpl(MethodImplOptions.InternalCall)]
				[param: In, MarshalAs(UnmanagedType.BStr)]
				set;
			}
			[DispId(2)]
			AddIns Collection { [DispId(2), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
			[DispId(3)]
			string ProgID { [DispId(3), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }
			[DispId(4)]
			string Guid { [DispId(4), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }
			[DispId(6)]
			bool Connected { [DispId(6), MethodImpl(MethodImplOptions.InternalCall)] get; [DispId(6), MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
			[DispId(7)]
			object Object
			{
				[DispId(7), MethodImpl(MethodImplOptions.InternalCall)]
				[return: MarshalAs(UnmanagedType.IDispatch)]
				get;
				[DispId(7), MethodImpl(MethodImplOptions.InternalCall)]
				[param: In, MarshalAs(UnmanagedType.IDispatch)]
				set;
			}
			[DispId(301)]
			DTE DTE { [DispId(301), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
			[DispId(302)]
			string Name { [DispId(302), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }
			[DispId(303), MethodImpl(MethodImplOptions.InternalCall)]
			void Remove();
			[DispId(304)]
			string SatelliteDllPath { [DispId(304), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }
		}

		[GuidAttribute("04A72314-32E9-48E2-9B87-A63603454F3E"), DefaultMemberAttribute("Name"), ComImportAttribute(), TypeLibTypeAttribute(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
		public interface DTE
		{
			[DispId(0)]
			string Name { [DispId(0), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }
			[DispId(10)]
			string FileName { [DispId(10), MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)] [return: MarshalAs(UnmanagedType.BStr)] get; }
			[DispId(100)]
			string Version { [DispId(100), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }
			[DispId(108)]
			object CommandBars { [DispId(108), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
			[DispId(110)]
			object Windows { [DispId(110), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.IUnknown)] get; }
			[DispId(111)]
			object Events { [DispId(111), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
			[DispId(200)]
			AddIns AddIns { [DispId(200), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
		}
	}
}
