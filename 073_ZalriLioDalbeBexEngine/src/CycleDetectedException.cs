/*
 * Exception reporting that elements could not be ordered because their dependencies form a cycle.
 * Its message lists every element still needing sorting, each via ToString and comma-separated.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Linq;

namespace ZalriLio.DalbeBex.Engine
{
    public class CycleDetectedException : Exception
    {

        public CycleDetectedException(IEnumerable<object> sortRequired)
            : base(string.Format("Could not order elements [{0}] because circular dependencies were detected.", string.Join(", ", sortRequired.Select(o => o.ToString()).ToArray())))
        {

        }

        public CycleDetectedException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
