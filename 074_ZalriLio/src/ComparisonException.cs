/*
 * An application exception whose three constructors all chain to the message-plus-inner form,
 * passing null for anything left out.
 */
using System;

internal class ComparisonException: ApplicationException {
    public ComparisonException(): this(null, null) { }
    public ComparisonException(String message): this(message, null) { }
    public ComparisonException(String message, Exception exception): base(message, exception) { }
}
