/*
 * Thrown by SqliteDatabase when a transaction cannot be started.
 */
using System;

namespace AssemblyCaching {
    internal class TransactionStateException : Exception {
        public TransactionStateException(string message) : base(message) {
        }
    }
}
