/*
 * Holds one profiled thread's ids, state flags, start function and call stack, and derives display
 * values such as its name and whether it is running. New instances start with an empty start
 * function and an empty call stack, so the properties have objects to work with before any data is
 * filled in. A shared instance with id 0 is handed out by GetEmpty. IntPtr64 and UIntPtr64 wrap
 * 64-bit pointer values used as tagged object values and convert implicitly back to plain
 * integers.
 */
using System;
using ZalriLio.Profiler.Engine.Memory;

namespace ZalriLio.Profiler.Engine.Memory
{
	public sealed class MemThreadInfo : IComparable
    {
        internal uint RawThreadId;
        internal uint RawClrId;
        internal uint RawOsId;
        internal byte StateFlags;
        internal FunctionInfo StartFunction;
        internal FunctionInfo[] CallStack;

        internal MemThreadInfo()
        {
            StartFunction = FunctionInfo.EmptyInstance;
            CallStack = EmptyArrays.EmptyFunctionInfos;
        }

		internal static MemThreadInfo Create(uint threadId)
		{
            MemThreadInfo memThreadInfo = new MemThreadInfo();
            memThreadInfo.RawThreadId = threadId;
            memThreadInfo.RawClrId = 0;
            memThreadInfo.RawOsId = 0;
            return memThreadInfo;
		}
		
		/// <summary>
		/// Built once by the static initializer and returned to every caller of GetEmpty, so all
		/// callers share this one object.
		/// </summary>
		static MemThreadInfo nullObject = Create(0);
		internal static MemThreadInfo GetEmpty()
		{
			return nullObject;
		}

        public uint ThreadId
        {
            get { return RawThreadId; }
        }

        public uint CLRId
        {
            get { return RawClrId; }
        }

        public uint OSId
        {
            get { return RawOsId; }
        }

        public FunctionInfo StartFunctionInfo
        {
            get { return StartFunction; }
        }

        public bool IsRunning
        {
            // Bit 0 of StateFlags marks a running thread; other bits are ignored here.
            get { return ((StateFlags & 0x01) != 0); }
        }

        public FunctionInfo[] CurrentCallStack
        {
            get { return CallStack; }
        }
        
        /// <summary>
        /// The last stack entry is taken as the main function; an empty stack gives null.
        /// </summary>
        public FunctionInfo CurrentMainFunctionInfo
        {
            get
            {
                FunctionInfo fn = null;
                if (CallStack.Length > 0)
                {
                    fn = CallStack[CallStack.Length - 1];
                }
                return fn;
            }
        }
		
		public string ThreadName
		{
			get
			{
				// A start function ending in ".Finalize" names the thread after the finalizer, so
				// id 7 gives "CLR Finalizer.7". Otherwise, the class and method short names of the
				// last stack entry (or of the start function, when the stack is empty) are joined
				// with the id.
				if (StartFunction.FunctionName.EndsWith(".Finalize"))
					return "CLR Finalizer." + RawThreadId.ToString();
	            else
                {
                    FunctionInfo fnInfo = StartFunction;
                    if (CallStack.Length > 0)
                        fnInfo = CallStack[CallStack.Length - 1];
                    
                    return fnInfo.ClassInfo.ShortName +
                           "." +
                           fnInfo.ShortName +
                           "." +
                           RawThreadId.ToString();
                }
			}
		}

        public int CompareTo(object obj)
        {
            if (obj is MemThreadInfo)
            {
                MemThreadInfo mtobj = (MemThreadInfo)obj;
                // The difference is computed unsigned and then cast, so ids 3 and 5 give
                // 0xFFFFFFFE, read as -2. Anything that is not a MemThreadInfo, null included,
                // throws ArgumentException.
                return (int)(RawThreadId - mtobj.RawThreadId);
            }
            else
            {
                throw new ArgumentException("object is not a MemThreadInfo");
            }
        }
    }

    public sealed class IntPtr64 {
        private
        Int64 value;

        public
        IntPtr64(Int64 val)
        {
            this.value = val;
        }

        public static
        implicit operator Int64(IntPtr64 a)
        {
            return a.value;
        }
    }

    public sealed class UIntPtr64 {
        private
        UInt64 value;

        public
        UIntPtr64(UInt64 val)
        {
            this.value = val;
        }

        public static
        implicit operator UInt64(UIntPtr64 a)
        {
            return a.value;
        }
    }
}
