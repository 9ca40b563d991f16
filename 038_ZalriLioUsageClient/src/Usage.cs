/*
 * Defines the string keys shared by usage-event headers and an exception type for registry access
 * failures. AllHeaderNames finds the keys by reflection over the class's public const string
 * fields, so a new constant added here joins that set with no other change.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Win32;
using System.Net.Http;
using System.Reflection;
using System.Security.Principal;
using System.Security.AccessControl;
using System.Collections.Concurrent;
using System.Collections;
using System.Management;
using System.Net.Http.Headers;

namespace ZalriLio.Usage.Client
{
    public static class CommonHeaderNames
    {
        public const string CreatedTimeUtc = "createdTimeUtc";
        public const string EventUuid = "eventUuid";
        public const string ProductId = "productId";
        public const string ProductVersion = "productVersion";
        public const string ComponentId = "componentId";
        public const string SessionUuid = "sessionUuid";
        public const string UsageUserId = "usageUserId";
        public const string HostingAppName = "hostingAppName";
        public const string WebServerUsageUserId = "webserverUsageUserId";
        public const string WebAppClientUserAgent = "webAppClientUserAgent";
        public const string WebControllerAction = "webControllerAction";
        public const string ExperimentGroupUuid = "experimentGroupUuid";

        /// <summary>
        /// Every read builds a fresh set. IsLiteral keeps only const fields, not static readonly
        /// ones, and GetValue(null) works because constants are static. The HashSet merges any two
        /// constants that share a value into one entry.
        /// </summary>
        public static IEnumerable<string> AllHeaderNames => new HashSet<string>(
            typeof(CommonHeaderNames)
            .GetFields()
            .Where(fieldInfo => fieldInfo.IsLiteral && fieldInfo.FieldType == typeof(string))
            .Select(fieldInfo => (string)fieldInfo.GetValue(null))
        );
    }

    public class RegistryAccessException : Exception
    {
        public RegistryAccessException()
        {
        }

        public RegistryAccessException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Keeps the underlying failure as InnerException so callers can see its cause.
        /// </summary>
        public RegistryAccessException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
