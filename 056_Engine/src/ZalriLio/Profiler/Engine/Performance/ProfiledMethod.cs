/*
 * Wraps one MethodRecord with its call-graph links and aggregate timings for reporting. Every
 * name, path and module property reads straight through to the record. Every timing property reads
 * from one MethodTimings object that the class creates and hands to the engine through the
 * internal Timings property. Callers and callees are held in keyed ProfiledMethods collections,
 * whose AddIfAbsent skips a repeated UniqueKey. Inlined relations are held in plain lists.
 * Instances sort by the record's full name.
 */
using System;
using System.Collections.Generic;

namespace ZalriLio.Profiler.Engine.Performance
{
    public sealed class ProfiledMethod : IComparable
    {
        /// <summary>
        /// Set only by the constructor. A null record would make every name, path and module getter
        /// below throw NullReferenceException.
        /// </summary>
        private MethodRecord methodInfo;
        private ProfiledMethods children = new ProfiledMethods();
        private ProfiledMethods parents = new ProfiledMethods();

        /// <summary>
        /// Created here and never replaced, so the object handed out by Timings is the same one all
        /// timing getters read.
        /// </summary>
        private MethodTimings aggregateTimes = new MethodTimings();

        /// <summary>
        /// Unlike Parents and Children, these lists have no key check, so the same method can be
        /// added more than once.
        /// </summary>
        private List<ProfiledMethod> inlinedParents = new List<ProfiledMethod>();
        private List<ProfiledMethod> inlinedChildren = new List<ProfiledMethod>();

        internal ProfiledMethod(MethodRecord methodInfo)
        {
            this.methodInfo = methodInfo;
        }

        internal MethodRecord MethodInfo
        {
            get { return methodInfo; }
        }

        public string FullyQualifiedName
        {
            get { return methodInfo.GetFullName(); }
        }

        public string MethodName
        {
            get
            {
                // Adds the class name and a dot only when the class name is non-empty, then
                // appends the raw signature; the namespace is left out. For example, class C,
                // method M and signature (int) give C.M(int), and an empty class gives M(int).
                return (methodInfo.GetClassName().Length == 0 ? "" : methodInfo.GetClassName() + ".") + methodInfo.methodName +
                       methodInfo.signature;
            }
        }

        public string Name
        {
            get { return methodInfo.methodName; }
        }

        public string Namespace
        {
            get { return methodInfo.GetNamespace(); }
        }

        public string ClassName
        {
            get { return methodInfo.GetClassName(); }
        }

        public string Parameters
        {
            get { return methodInfo.signature; }
        }

        public string ReturnType
        {
            get { return methodInfo.GetReturnType(); }
        }

        public string FullPath
        {
            get { return methodInfo.GetFileName(); }
        }

        public string FileName
        {
            get
            {
                // No file names give an empty string. With one entry, the bare name comes from
                // GetFileName rather than from the array. With several, the bare names are joined
                // by slashes, so C:\a\X.cs and C:\b\Y.cs become X.cs/Y.cs.
                string[] fullPaths = methodInfo.GetFileNames();

                if (fullPaths.Length == 0)
                    return string.Empty;
                if (fullPaths.Length == 1)
                    return System.IO.Path.GetFileName(methodInfo.GetFileName());
                else
                {
                    string tempFilePath = String.Empty;

                    foreach (string filePath in fullPaths)
                    {
                        tempFilePath += System.IO.Path.GetFileName(filePath);
                        tempFilePath += "/";
                    }
                    // Removes the separator appended after the last name.
                    tempFilePath = tempFilePath.TrimEnd(new char[] { '/' });
                    return tempFilePath;
                }
            }
        }

        public string AssemblyName
        {
            get { return methodInfo.ResolveAssemblyName(); }
        }

        public string ModuleFileName
        {
            get { return methodInfo.ResolveModuleName(); }
        }

        public string AppDomainName
        {
            get { return methodInfo.ResolveAppDomainName(); }
        }

        public string ModuleVersionID
        {
            get { return methodInfo.ResolveModuleMvid(); }
        }

        public string UniqueKey
        {
            get { return methodInfo.GetUniqueKey(); }
        }

        public int FirstSourceLine
        {
            get { return methodInfo.GetLineNumber(); }
        }

        public float Time
        {
            get { return aggregateTimes.LocalTime; }
        }

        public ulong Ticks
        {
            get { return aggregateTimes.LocalTimeInTicks; }
        }

        public float TimeWithChildren
        {
            get { return aggregateTimes.TotalLocalTimeInMilliseconds; }
        }

        public ulong TicksWithChildren
        {
            get { return aggregateTimes.TotalTicks; }
        }

        public int HitCount
        {
            get { return aggregateTimes.HitCount; }
        }

        public float MaxTime
        {
            get { return aggregateTimes.MaximumTime; }
        }

        public ulong MaxTicks
        {
            get { return aggregateTimes.MaximumTimeInTicks; }
        }

        public float MinTime
        {
            get { return aggregateTimes.MinimumTime; }
        }

        public ulong MinTicks
        {
            get { return aggregateTimes.MinimumTimeInTicks; }
        }

        public float AverageTime
        {
            get { return aggregateTimes.AverageLocalTimeInMilliseconds; }
        }

        public ulong AverageTicks
        {
            get { return aggregateTimes.AverageLocalTimeInTicks; }
        }

        public float AverageTimeWithChildren
        {
            get { return aggregateTimes.AverageTotalTimeInMilliseconds; }
        }

        public ulong AverageTicksWithChildren
        {
            get { return aggregateTimes.AverageTotalTimeInTicks; }
        }

        public ProfiledMethods Children
        {
            get { return children; }
        }

        public List<ProfiledMethod> InlinedChildren
        {
            get { return inlinedChildren; }
        }

        public ProfiledMethods Parents
        {
            get { return parents; }
        }

        public List<ProfiledMethod> InlinedParents
        {
            get { return inlinedParents; }
        }

        public int CompareTo(Object obj)
        {
            if (obj is ProfiledMethod)
            {
                ProfiledMethod compareTo = (ProfiledMethod) obj;
                // Uses culture-sensitive string.CompareTo on the full names. Any other argument,
                // including null, fails the type test and throws ArgumentException.
                return MethodInfo.GetFullName().CompareTo(compareTo.MethodInfo.GetFullName());
            }
            else
            {
                throw new ArgumentException("obj is not a ProfiledMethod");
            }
        }

        internal MethodTimings Timings
        {
            get { return aggregateTimes; }
        }

        private string QualifiedKey
        {
            get
            {
                // Unlike MethodName, this includes the namespace when there is one and always puts
                // a dot after the class name, even an empty one. For example, N, C, M and (x) give
                // N.C.M(x).
                return (methodInfo.GetNamespace().Length == 0 ? "" : methodInfo.GetNamespace() + ".") +
                       methodInfo.GetClassName() + "." + methodInfo.methodName + methodInfo.signature;
            }
        }
    }
}
