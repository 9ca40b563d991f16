/*
 * Groups users to create, drop and alter, each built with the caseSensitive flag, plus a
 * user-to-user dictionary that matches keys by User's own equality; private setters fix all four
 * references.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Deployment.Changes
{
    public sealed class UsersChanges
    {
        public Users UsersToCreate { get; private set; }
        public Users UsersToDrop { get; private set; }
        public Users UsersToAlter { get; private set; }

        public Dictionary<User, User> UserTargets { get; private set; }

        public UsersChanges(bool caseSensitive)
        {
            UsersToCreate = new Users(caseSensitive);
            UsersToDrop = new Users(caseSensitive);
            UsersToAlter = new Users(caseSensitive);

            UserTargets = new Dictionary<User, User>();
        }
    }
}
