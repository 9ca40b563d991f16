/*
 * Dependency store owned by a server whose FindByName never returns null. When a name has no
 * match, it creates an UnresolvedReference under the server's name and records it in the store's
 * tables, so later lookups return the same object.
 */
using ZalriLio.DependencyViewer.Engine;
using ZalriLio.Util;
using System.Xml;

namespace Dependencies
{
	internal class ServerDependencyGraph : DependencyObjectStore
	{
		internal ServerDependencyGraph(IServer server) : base(server, TriState.False)
		{
		}

		internal ServerDependencyGraph(IServer owner, XmlReader reader) : base(owner, reader)
		{
		}

		internal IServer Server
		{
			get
			{
				return base.Owner as IServer;
			}
		}

		public override IDependencyObject FindByName(ObjectName objectName)
		{
			IDependencyObject result;
			lock (this.syncRoot)
			{
				ObjectName match = this.FindMatch(objectName);
				IDependencyObject dependencyObject;
				if (match == null)
				{
					// The server part is taken from the owning server, not from the requested
					// name; the database, owner, name and case flag are kept.
					match = new ObjectName(this.Server.Name, objectName.Database, objectName.Owner, objectName.Name, objectName.IsCaseSensitiveReference);
					// No database is passed, because the name matched nothing in this store.
					dependencyObject = new UnresolvedReference(null, match);
					// All four tables are filled together under syncRoot; skipping one would make
					// lookups by name, by object and by id disagree.
					this.qualifiedNames.Add(match);
					this.objectsByQualifiedName.Add(match, dependencyObject);
					this.qualifiedNamesByObject.Add(dependencyObject, match);
					this.objectsById.Add(dependencyObject.DependencyViewerID, dependencyObject);
				}
				else
				{
					dependencyObject = (this.objectsByQualifiedName[match] as IDependencyObject);
				}
				result = dependencyObject;
			}
			return result;
		}
	}
}
