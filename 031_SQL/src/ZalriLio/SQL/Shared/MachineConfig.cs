using System;

namespace ZalriLio.SQL.Shared
{
	/// <summary>
	/// Detects the processor architecture, PAE mode and number of processors of the machine we are running on.
	/// </summary>
	public sealed class MachineConfig
	{
		bool pae = false;
		bool win64 = false;
		bool x64 = false;
		bool ia64 = false;
		long minimumAppAddress;
		long maximumAppAddress;
		int pageSize = 4096;
		int numProcessors = 1;

		public MachineConfig()
		{
            //Get PAE
            Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\Session Manager\Memory Management");
            if (rk != null)
            {
                object gk = rk.GetValue("PhysicalAddressExtension");
                rk.Close();
                if (gk != null)
                {
                    if (Convert.ToInt32(gk) == 1)
                        pae = true;
                }
            }

			SystemInfo l = new SystemInfo();

            //Declare a block of memory and pin it so the IntPtrs are not accidently dereferenced by the GC
			System.Runtime.InteropServices.GCHandle h = System.Runtime.InteropServices.GCHandle.Alloc( l, System.Runtime.InteropServices.GCHandleType.Pinned );

			try
			{
				//Get the system values from the new function 
				GetNativeSystemInfo(ref l);

				//min and max memory
				minimumAppAddress = (long)l.MinimumApplicationAddress;
				maximumAppAddress = (long)l.MaximumApplicationAddress;

				//What is our processor architecture
				switch(l.ProcessorArchitecture)
				{
					case 9://PROCESSOR_ARCHITECTURE_AMD64
						x64 = true;
						win64 = true;
						break;
					case 6:
						ia64 = true;
						win64 = true;
						break;
					case 10:
						win64 = true;
						ia64 = true; //Intel Processor with IA-32 or WOW64
						break;
					case  0://PROCESSOR_ARCHITECTURE_INTEL...this includes AMD processors
						break;
					case  7://PROCESSOR_ARCHITECTURE_ALPHA64
						break;
					case 8://PROCESSOR_ARCHITECTURE_MSIL
						break;
				}
			}
			catch(System.EntryPointNotFoundException)
			{
				//Use the original GetSystemInfo function
				GetSystemInfo(ref l);
			}

			//release the pinned memory;
			h.Free();

			//save the computer/page sizes etc for the rest of the functions in this class
			pageSize = (int)l.PageSize;
			numProcessors = (int)l.ProcessorCount;
		}

		public bool IsWin32()
		{
			return !win64;
		}

		public bool IsWin64()
		{
			return win64;
		}

		public bool IsWin32OnWin64()
		{
			return false;
		}

		public bool IsX86
		{
			get
			{
				return(!IsX64 && !IsIA64);
			}
		}

		public bool IsX64
		{
			get
			{
				return x64;
			}
		}

		public bool IsPaeMode
		{
			get
			{
				return pae;
			}
		}
		public bool IsIA64
		{
			get
			{
				return ia64;
			}
		}


		public int NumberOfProcessors
		{
			get
			{
				return numProcessors;
			}
		}
	
		//Private structure and method imports for the Win32 API calls
			//SYSTEM_INFO struct
			[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
			private struct SystemInfo 
			{
				public ushort ProcessorArchitecture;
				public ushort Reserved;
				public uint PageSize;
				public IntPtr MinimumApplicationAddress;
				public IntPtr MaximumApplicationAddress;
				public IntPtr ActiveProcessorMask;
				public uint ProcessorCount;
				public uint ProcessorType;
				public uint AllocationGranularity;
				public ushort ProcessorLevel;
				public ushort ProcessorRevision;
			}

			[System.Runtime.InteropServices.DllImport("kernel32.dll")]
			static extern void GetNativeSystemInfo(ref SystemInfo lpSystemInfo);

			[System.Runtime.InteropServices.DllImport("kernel32.dll")]
			static extern void GetSystemInfo(ref SystemInfo lpSystemInfo);
	}
}
