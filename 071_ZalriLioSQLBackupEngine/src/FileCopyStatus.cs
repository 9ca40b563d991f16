/*
 * Progress states of a file copy, stored as Int32, starting at None.
 */
using System;

namespace ZalriLio.SQLBackup.Engine
{
    public enum FileCopyStatus : Int32
    {
        None,
        Copying,
        Pending,
        Copied,
        Canceled,
        Expired,
        unknown
    }
}
