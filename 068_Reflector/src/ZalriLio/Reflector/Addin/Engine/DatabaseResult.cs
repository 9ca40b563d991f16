/*
 * Carries either a value or the exception from a database call. GetValue invokes exactly one of
 * the two callbacks, depending on which constructor built the result.
 */
using System;

namespace ZalriLio.Reflector.Addin.Engine {
    public class DatabaseResult<T> {
        private readonly T result;

        private readonly bool succeeded;

        private readonly Exception error;

        public DatabaseResult(T value) {
            this.result = value;
            this.succeeded = true;
            this.error = null;
        }

        /// <summary>
        /// A failed result holds default(T), which never reaches onSuccess.
        /// </summary>
        public DatabaseResult(Exception exception) {
            this.result = default(T);
            this.succeeded = false;
            this.error = exception;
        }

        public void GetValue(Action<T> onSuccess, Action<Exception> onFailure) {
            if (this.succeeded) {
                onSuccess(this.result);
            } else {
                onFailure(this.error);
            }
        }
    }
}
