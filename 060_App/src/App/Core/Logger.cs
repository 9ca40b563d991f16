/*
 * Per-component logger whose info, warning and error methods all have empty bodies, so every
 * message is discarded.
 */
using System;

namespace App.Core;

internal class Logger
{
    private string componentName;

    internal Logger(string componentName)
    {
        this.componentName = componentName;
    }

    public void LogInfo(string message)
    {
    }

    public void LogError(string message, Exception exception)
    {
    }

    public void LogWarning(string message, Exception exception)
    {
    }
}
