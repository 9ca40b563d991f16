/*
 * Sends T at most once per process: the static set records T on the first send, and later Add
 * calls return false, even for other aggregators.
 */
using System;
using System.Collections.Generic;

namespace ZalriLio.SQLSourceControl.CommonUI.Events
{
    internal static class EventAggregatorExtensions
    {
        private static readonly HashSet<Type> s_AlreadySent = new HashSet<Type>();

        public static void SendAtMostOnce<T>(this IEventAggregator eventAggregator) where T : new()
        {
            if (s_AlreadySent.Add(typeof(T)))
                eventAggregator.SendMessage<T>();
        }
    }
}
