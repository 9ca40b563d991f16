using System;

/// <summary>
/// The event data of OperationCompletedHandler: a call of the licensing web service has ended.
/// </summary>
internal class OperationCompletedEventArgs : EventArgs
{
}

/// <summary>
/// The event data of OperationErrorHandler: a call of the licensing web service has failed.
/// </summary>
internal class OperationErrorEventArgs : EventArgs
{
}
