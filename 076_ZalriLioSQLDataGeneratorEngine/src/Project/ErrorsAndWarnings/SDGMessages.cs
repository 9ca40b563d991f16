/*
 * A list of SDGMessage kept on each project, table and field, with error and warning counts
 * computed on demand. ErrorsAndWarningsEngine clears it and then appends through the Add methods.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ZalriLio.SQLDataGenerator.Engine.Project.ErrorsAndWarnings
{
    public class SDGMessages : Collection<SDGMessage>
    {
        public SDGMessages() : base(new List<SDGMessage>())
        {
        }

        /// <summary>
        /// Collection wraps the list passed in rather than copying it, so additions also appear in
        /// the caller's list.
        /// </summary>
        public SDGMessages(IList<SDGMessage> list): base(list)
        {
        }

        public int NumberOfErrors
        {
            // Recounted by a full scan on every read; a message whose type is neither Error nor
            // Warning counts in neither total.
            get { return this.Count(message => message.SDGMessageType == SDGMessageType.Error); }
        }

        public int NumberOfWarnings
        {
            get { return this.Count(message => message.SDGMessageType == SDGMessageType.Warning); }
        }

        public void AddError(int messageCode, string title, string message, string location)
        {
            // Items.Add writes straight to the underlying list, without going through Collection's
            // InsertItem.
            Items.Add(SDGMessage.CreateError(messageCode, title, message, location));
        }

        public void AddWarning(int messageCode, string title, string message, string location)
        {
            Items.Add(SDGMessage.CreateWarning(messageCode, title, message, location));
        }

        public void AddSDGMessages(IEnumerable<SDGMessage> enumerable)
        {
            foreach (SDGMessage message in enumerable)
            {
                AddSDGMessage(message);
            }
        }

        public void AddMessages(SDGMessages messages)
        {
            foreach (SDGMessage message in messages)
            {
                AddSDGMessage(message);
            }
        }

        public void AddSDGMessage(SDGMessage message)
        {
            Items.Add(message);
        }

        internal void ClearMessages()
        {
            // Internal, so only code in this assembly, such as the engine's recalculation, can
            // reset the list.
            Items.Clear();
        }
    }
}
