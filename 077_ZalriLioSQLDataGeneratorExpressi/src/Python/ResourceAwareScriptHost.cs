using System.IO;
using System.Reflection;
using System.Text;
using Microsoft.Scripting;
using Microsoft.Scripting.Hosting;

namespace ZalriLio.SQLDataGenerator.ExpressionGenerators.Python
{
    /// <summary>
    /// The host of the Python generators' script runtimes (PythonGeneratorBase sets it as the
    /// runtime's HostType). Its platform serves what the boilerplate (PythonBoilerplate) imports
    /// and which is in no folder: the LazyWrapper module, from any search path, and the assembly
    /// the boilerplate adds by its own name (the generators' own); all else is read through the
    /// platform as usual. The module's text was in no file: it is written from its callers.
    /// </summary>
    public class ResourceAwareScriptHost : ScriptHost
    {
        private static readonly PlatformAdaptationLayer s_Platform = new ResourcePlatform();

        public override PlatformAdaptationLayer PlatformAdaptationLayer => s_Platform;

        /// <summary>
        /// A value worked out when it is first used (boilerplate: the DBNull aliases and the column
        /// variables); PythonInvocation unwraps a result through _checkset() and _value, and knows it by
        /// its .NET base type's namespace (System).
        /// </summary>
        private const string c_LazyWrapper = @"import System

class LazyWrapper(System.Object):
    def __init__(self, f, args, kwargs):
        self._f = f
        self._args = args
        self._kwargs = kwargs
        self._set = False

    def _checkset(self):
        if not self._set:
            self._value = self._f(*self._args, **self._kwargs)
            self._set = True

    def __getattr__(self, name):
        self._checkset()
        return getattr(self._value, name)

def _unwrap(value):
    if isinstance(value, LazyWrapper):
        value._checkset()
        return value._value
    return value

def _forward(name):
    def method(self, *args):
        return getattr(_unwrap(self), name)(*[_unwrap(a) for a in args])
    return method

for _name in ('__eq__', '__ne__', '__lt__', '__le__', '__gt__', '__ge__', '__hash__', '__add__', '__radd__',
              '__sub__', '__rsub__', '__mul__', '__rmul__', '__truediv__', '__mod__', '__getitem__', '__len__', '__iter__'):
    setattr(LazyWrapper, _name, _forward(_name))

for _name, _f in (('__str__', str), ('__repr__', repr), ('__bool__', bool), ('__int__', int), ('__float__', float)):
    setattr(LazyWrapper, _name, (lambda f: lambda self: f(_unwrap(self)))(_f))
";

        private class ResourcePlatform : PlatformAdaptationLayer
        {
            private const string c_GeneratorsAssembly = "ZalriLio.SQLDataGenerator.ExpressionGenerators";

            private static bool IsLazyWrapper(string path) => Path.GetFileName(path) == "LazyWrapper.py";

            public override bool FileExists(string path) => IsLazyWrapper(path) || base.FileExists(path);

            /// <summary>The importer checks the file name's case in its folder's listing.</summary>
            public override string[] GetFileSystemEntries(string path, string searchPattern, bool includeFiles, bool includeDirectories)
            {
                return includeFiles && IsLazyWrapper(searchPattern)
                    ? new[] { Path.Combine(path, searchPattern) }
                    : base.GetFileSystemEntries(path, searchPattern, includeFiles, includeDirectories);
            }

            public override Stream OpenInputFileStream(string path, FileMode mode, FileAccess access, FileShare share, int bufferSize)
            {
                return IsLazyWrapper(path)
                    ? new MemoryStream(Encoding.UTF8.GetBytes(c_LazyWrapper))
                    : base.OpenInputFileStream(path, mode, access, share, bufferSize);
            }

            public override Assembly LoadAssembly(string name)
            {
                return name == c_GeneratorsAssembly ? typeof(ResourceAwareScriptHost).Assembly : base.LoadAssembly(name);
            }
        }
    }
}
