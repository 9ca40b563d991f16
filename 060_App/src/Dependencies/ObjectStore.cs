/*
 * Resolves dependency objects by qualified name within a session-owned store. When no match
 * exists, it creates an unresolved placeholder and registers it.
 */
using System.Xml;
using ZalriLio.DependencyViewer.Engine;
using ZalriLio.Util;

namespace Dependencies
{
    internal class ObjectStore : DependencyObjectStore
    {
        internal ObjectStore(IDependencySession owner) : base((IDependencyLoader)owner, TriState.True)
        {
        }

        internal ObjectStore(IDependencySession owner, XmlReader reader) : base((IDependencyLoader)owner, reader)
        {
        }

        /// <summary>
        /// The `as` cast yields null if the owner does not implement IDependencySession.
        /// </summary>
        internal IDependencySession Network => Owner as IDependencySession;

        public override IDependencyObject FindByName(ObjectName qualifiedName)
        {
            ObjectName c;
            IDependencyObject d;
            IDependencyObject result;
            // The lock makes finding and creating one step, so two callers cannot both add the
            // same name while the four collections are updated together.
            lock (syncRoot)
            {
                c = FindMatch(qualifiedName);
                if (c == null)
                {
                    c = qualifiedName;
                    // The placeholder has no database and is registered in every index under the
                    // requested name.
                    d = new UnresolvedReference((IDatabase)null, c);
                    qualifiedNames.Add(c);
                    objectsByQualifiedName.Add(c, d);
                    qualifiedNamesByObject.Add(d, c);
                    objectsById.Add(d.DependencyViewerID, d);
                }
                else
                    d = objectsByQualifiedName[c] as IDependencyObject;

                result = d;
            }

            return result;
        }
    }
}
