/*
 * Gets the bytes of a CLR assembly named in a parsed assembly statement by scanning the root
 * constants of its expressions in order. The first hex literal is decoded and used directly. The
 * first string constant is taken as a file path, which is tried in the script folder and then as
 * given, and any failure there becomes a DalbeBexException. With neither kind of constant, null is
 * returned.
 */
using System;
using System.IO;
using System.Linq;
using ZalriLio.DalbeBex.ASTParser.Syntax.Expressions;
using ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter;
using ZalriLio.DalbeBex.Engine.Model.ExtensionMethods;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromFolder
{
    internal static class AssemblyByteGetter
    {
        public static byte[] GetAssemblyBytes(Assembly assemblyStatement, string scriptFolder)
        {
            byte[] assemblyBytes = null;

            foreach (var constant in assemblyStatement.Expressions
                .Cast<ZalriLio.DalbeBex.ASTParser.Syntax.Expression>()
                .Select(expression => expression.Root)
                .OfType<Constant>())
            {
                if (constant.ConstantType == ConstantType.HexLiteral)
                {
                    assemblyBytes = constant.HexLiteralToByteArray();
                    break;
                }

                // ConstantType is tested as flags, so any constant type carrying the StringValue
                // bit counts as a path.
                if (((constant.ConstantType & ConstantType.StringValue)!=0))
                {
                    // filename or folder
                    FileInfo fileInfo = new FileInfo(constant.StringValue);
                    try
                    {
                        //first in script folder
                        fileInfo = new FileInfo(scriptFolder + Path.DirectorySeparatorChar + fileInfo.Name);
                        // Only the file name is kept for this first try. For a constant
                        // 'C:\lib\My.dll' and folder 'D:\scripts' it probes 'D:\scripts\My.dll'
                        // first, then 'C:\lib\My.dll'.
                        assemblyBytes = GetAssemblyBytes(fileInfo);
                        //then anywhere
                        if (assemblyBytes == null)
                        {
                            fileInfo = new FileInfo(constant.StringValue);
                            assemblyBytes = GetAssemblyBytes(fileInfo);
                        }
                        if (assemblyBytes == null)
                        {
                            throw new DalbeBexException(string.Format("Failed to locate the assembly file for the CLR assembly {0}.",
                                                            assemblyStatement.NewObjectNode.Object));
                        }
                        break;
                    }
                    catch (Exception exception)
                    {
                        // The not-found exception thrown above is also caught here, so callers
                        // receive every failure wrapped in a DalbeBexException with the same
                        // message and the original as its inner exception.
                        throw new DalbeBexException(string.Format("Failed to locate the assembly file for the CLR assembly {0}.",
                                                        assemblyStatement.NewObjectNode.Object), exception);
                    }
                }
            }
            return assemblyBytes;
        }

        /// <summary>
        /// Returns null for a missing file so the caller can try the next location; an existing
        /// file is read whole.
        /// </summary>
        public static byte[] GetAssemblyBytes(FileInfo fileInfo)
        {
            if (!fileInfo.Exists)
            {
                return null;
            }

            return File.ReadAllBytes(fileInfo.FullName);
        }
    }
}
