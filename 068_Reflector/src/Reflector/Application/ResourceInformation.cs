/*
 * Returns the raw bytes of the resource given at construction. An embedded resource supplies its
 * own byte array. A file resource is read from disk relative to its module's directory, either
 * whole or as one length-prefixed block at a given offset. Any other kind of resource, or a file
 * that does not exist, gives null.
 */
using System;
using System.IO;
using System.Reflection;
using System.Security;

using Reflector.CodeModel;

namespace Reflector.Application
{
    internal class ResourceInformation
    {
        public ResourceInformation(IResource resource)
        {
            this.resource = resource;
        }

        /// <summary>
        /// Computed on every get with no caching. If the resource is both embedded and file-based,
        /// the file's bytes replace the embedded ones, and if the file is missing the embedded
        /// bytes are kept.
        /// </summary>
        public byte[] Value
        {
            get
            {
                byte[] val = null;

                IEmbeddedResource embeddedResource = this.resource as IEmbeddedResource;
                if(embeddedResource != null)
                {
                    val = embeddedResource.Value;
                }

                IFileResource fileResource = this.resource as IFileResource;
                if(fileResource != null)
                {
                    string directory = string.Empty;
                    // Without a module the location is combined with an empty directory, so it
                    // resolves against the current directory unless it is rooted.
                    if(fileResource.Module != null)
                    {
                        directory = Path.GetDirectoryName(fileResource.Module.Location);
                    }

                    string file = Path.Combine(directory, fileResource.Location);
                    // Environment variables are expanded after combining, so references in either
                    // the module path or the location are replaced.
                    file = Environment.ExpandEnvironmentVariables(file);
                    if(File.Exists(file) == true)
                    {
                        using(Stream stream = new FileStream(file, FileMode.Open, FileAccess.Read))
                        {
                            // At offset zero the whole file is returned. Otherwise the four bytes
                            // at the offset give a little-endian length; for example, 100 returns the next
                            // 100 bytes.
                            if(fileResource.Offset == 0)
                            {
                                val = new byte[stream.Length];
                                stream.Read(val, 0, val.Length);
                            }
                            else
                            {
                                stream.Position = fileResource.Offset;
                                BinaryReader reader = new BinaryReader(stream);
                                int length = reader.ReadInt32();
                                // The position is now the offset plus 4. For a 500-byte file at
                                // offset 100, at most 396 bytes can follow, so a length of 400 or
                                // any negative value throws InvalidDataException.
                                if(length < 0 || length > stream.Length - stream.Position)
                                {
                                    throw new InvalidDataException();
                                }
                                val = new byte[length];
                                stream.Read(val, 0, length);
                            }
                        }
                    }
                }

                return val;
            }
        }

        private IResource resource;
    }
}
