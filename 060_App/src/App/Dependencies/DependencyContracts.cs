/*
 * Contracts for the dependency view: filters over object types, a view state that gathers servers,
 * databases and nodes and raises Changed, and login credentials held in a collection. The server
 * collection is built from that login collection through Populate, which also takes an owner
 * window and a progress reporter, so logins must be assembled before servers are populated. The
 * server collection is disposable.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using App.Core;
using App.Graph;
using ZalriLio.DependencyViewer.Engine;

namespace App.Dependencies
{
  internal interface IDatabaseConstraint
  {
    bool IsaConstraint { get; }

    string DebugName { get; }
  }

  internal interface IObjectTypeFilter
  {
    bool IsSelected(DependencyViewerObjectType objectType);

    bool HasSelection();
  }

  internal interface IDependencyViewState
  {
    event EventHandler Changed;

    void Reset();

    void SetObjectType(DependencyViewerObjectType objectType, bool selected);

    void AddServers(IServerCollection servers);

    void AddServer(IServer server);

    void AddDatabase(IDatabase database);

    void AddNodes(INodeCollection nodes);

    void AddNode(INode node);
  }

  internal interface ILoginCredentials
  {
    string Instance { get; set; }

    string Database { get; set; }

    bool UseIntegratedSecurity { get; set; }

    string UserName { get; set; }

    string Password { get; set; }

    bool Enabled { get; set; }
  }

  internal interface ILoginCollection : IEnumerable
  {
    int Count { get; }

    ILoginCredentials this[int index] { get; }

    void Clear();

    void Add(ILoginCredentials login);

    /// <summary>
    /// Takes every credential field as a separate argument and returns an ILoginCredentials, where
    /// the other Add takes a finished object and returns nothing.
    /// </summary>
    ILoginCredentials Add(string instance, string database, bool useIntegratedSecurity, string userName, string password, bool enabled);

    bool ContainsEnabledLogin(string instance, string database);

    void MergeLogins(ILoginCollection logins);

    ILoginCredentials FindLogin(string instance, string database, bool useIntegratedSecurity);
  }

  internal interface IServerCollection : IDisposable, IEnumerable
  {
    int Count { get; }

    IServer this[int index] { get; }

    void Clear();

    void Populate(ILoginCollection logins, IWin32Window owner, IProgressReporter progress);
  }
}
