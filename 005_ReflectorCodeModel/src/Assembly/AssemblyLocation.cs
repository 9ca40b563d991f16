/*
 * Pairs an assembly reference with the file path where the cache's enumeration found it. Every
 * identity member, CompareTo, Resolve and ToString forward to the wrapped reference, while
 * Location returns the stored path. Every setter throws NotSupportedException, so an instance
 * stays as it was built.
 */
namespace Reflector.CodeModel.Assembly {
    using Reflector.CodeModel;
    using System;
    internal class AssemblyLocation : IAssemblyLocation {
        private IAssemblyReference assemblyReference;
        private string location;
        /// <summary>
        /// Neither argument is checked. A null reference makes every forwarding member throw.
        /// </summary>
        public AssemblyLocation(IAssemblyReference assemblyReference, string location) {
            this.assemblyReference = assemblyReference;
            this.location = location;
        }
        /// <summary>
        /// Ordering ignores the location, so this compares exactly as the wrapped reference does,
        /// whichever file it came from.
        /// </summary>
        public int CompareTo(object obj) {
            return this.assemblyReference.CompareTo(obj);
        }
        public string Location {
            get {
                return this.location;
            }
            set {
                throw new NotSupportedException();
            }
        }
        public string Name {
            get {
                return this.assemblyReference.Name;
            }
            set {
                throw new NotSupportedException();
            }
        }
        public Version Version {
            get {
                return this.assemblyReference.Version;
            }
            set {
                throw new NotSupportedException();
            }
        }
        public string Culture {
            get {
                return this.assemblyReference.Culture;
            }
            set {
                throw new NotSupportedException();
            }
        }
        public byte[] PublicKey {
            get {
                return this.assemblyReference.PublicKey;
            }
            set {
                throw new NotSupportedException();
            }
        }
        public byte[] PublicKeyToken {
            get {
                return this.assemblyReference.PublicKeyToken;
            }
            set {
                throw new NotSupportedException();
            }
        }
        public byte[] HashValue {
            get {
                return this.assemblyReference.HashValue;
            }
            set {
                throw new NotSupportedException();
            }
        }
        public bool Retargetable {
            get {
                return this.assemblyReference.Retargetable;
            }
            set {
                throw new NotSupportedException();
            }
        }
        public IModule Context {
            get {
                return this.assemblyReference.Context;
            }
            set {
                throw new NotSupportedException();
            }
        }
        /// <summary>
        /// Resolve goes through the reference and does not use the stored Location.
        /// </summary>
        public IAssembly Resolve() {
            return this.assemblyReference.Resolve();
        }
        public override string ToString() {
            return this.assemblyReference.ToString();
        }
    }
}
