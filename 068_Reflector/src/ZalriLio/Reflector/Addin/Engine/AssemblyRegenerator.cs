/*
 * Rewrites an assembly and its satellite resource assemblies into an output directory using
 * Mono.Cecil, adding a debug header to any assembly that lacks one. The main assembly is processed
 * first and its output path is returned. Satellites are found in subdirectories of its folder and
 * written to same-named subdirectories of the output directory. Each one goes through the same
 * RegenerateAssembly step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using App.Resources;
using AssemblyCaching;
using LoggingSupport;
using Mono.Cecil;
using log4net;

namespace ZalriLio.Reflector.Addin.Engine
{
    public class AssemblyRegenerator : IAssemblyRegenerator
    {
        private static readonly ILog Log = LogService2.GetLogger((string)StringTable2.ReadFragment203472Len100());

        public string RegenerateAssemblyAndSatelliteAssemblies(string targetAssembly, string outputDirectory,
                                                               ZalriLio.Reflector.Debugger.Engine.Util.HashSet<string> additionalSearchDirectories)
        {
            string str = RegenerateAssembly(targetAssembly, outputDirectory, additionalSearchDirectories);
            RegenerateSatelliteAssemblies(targetAssembly, outputDirectory, additionalSearchDirectories);
            return str;
        }

        private static void RegenerateSatelliteAssemblies(string assemblyPath, string outputDirectory, IEnumerable<string> searchDirectories)
        {
            string directoryName = Path.GetDirectoryName(assemblyPath);
            string nameWithoutExtension = Path.GetFileNameWithoutExtension(assemblyPath);
            string path2 = nameWithoutExtension + (string)StringTable2.ReadFragment77770Len28();
            // Only immediate subdirectories matching a fixed pattern are scanned, and each
            // supplies files named after the main assembly plus a fixed suffix.
            string[] directories = Directory.GetDirectories(directoryName, (string)StringTable2.ReadFragment84Len2(), SearchOption.TopDirectoryOnly);
            for (int index1 = 0; index1 < directories.Length; ++index1)
            {
                string path = directories[index1];
                try
                {
                    string[] strArray = Directory.GetFiles(path, path2, SearchOption.TopDirectoryOnly);
                    for (int index2 = 0; index2 < strArray.Length; ++index2)
                    {
                        string fileName = strArray[index2];
                        int num = path.LastIndexOf(Path.DirectorySeparatorChar);
                        // The subdirectory's own name is reused under outputDirectory, so each
                        // satellite keeps its folder name in the copy.
                        string str1 = path.Substring(num + 1);
                        string str2 = Path.Combine(outputDirectory, str1);
                        if (!Directory.Exists(str2))
                            Directory.CreateDirectory(str2);
                        RegenerateAssembly(fileName, str2, searchDirectories);
                    }
                }
                catch (UnauthorizedAccessException)
                {
                    // An unreadable subdirectory is logged and skipped while the rest continue.
                    // Errors from listing the main folder itself are not caught here.
                    Log.Warn((string)StringTable2.ReadFragment77202Len84() + path);
                }
            }
        }

        private static string RegenerateAssembly(string assemblyPath, string outputDirectory, IEnumerable<string> searchDirectories)
        {
            // Search directories are copied into an ArrayList, the form this code passes to
            // AssemblyFactory.GetAssembly.
            ArrayList arrayList = new ArrayList();
            foreach (string str in searchDirectories)
                arrayList.Add(str);
            AssemblyDefinition assemblyDefinition1 = AssemblyFactory.GetAssembly(assemblyPath, arrayList);
            // Only assemblies without a debug header are changed. A header is loaded, its
            // signature is set to a GUID built from the hash of the file on disk, and its file
            // name is set to the assembly name plus a fixed suffix. Guid(byte[]) accepts exactly
            // 16 bytes and throws otherwise.
            if (assemblyDefinition1.GetMainModule().Image.GetDebugHeader() == null)
            {
                assemblyDefinition1.GetMainModule().Image.LoadDebugHeader();
                byte[] fileHash = FileComparer.ComputeFileHash(assemblyPath);
                if (assemblyDefinition1.GetMainModule() == null || assemblyDefinition1.GetMainModule().Image == null || assemblyDefinition1.GetMainModule().Image.GetDebugHeader() == null)
                    throw new ApplicationException((string)StringTable2.ReadFragment204388Len74());
                assemblyDefinition1.GetMainModule().Image.GetDebugHeader().Signature = new Guid(fileHash);
                assemblyDefinition1.GetMainModule().Image.GetDebugHeader().FileName = Path.GetFileNameWithoutExtension(assemblyPath) + (string)StringTable2.ReadFragment43600Len8();
            }
            string path = Path.Combine(outputDirectory, Path.GetFileName(assemblyPath));
            if (!Directory.Exists(outputDirectory))
                Directory.CreateDirectory(outputDirectory);
            // The output keeps the input file name, and the directory is created first when it is
            // missing.
            AssemblyFactory.Save(assemblyDefinition1, path);
            return path;
        }
    }
}
