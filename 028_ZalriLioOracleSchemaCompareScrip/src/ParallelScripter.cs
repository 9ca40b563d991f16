using ZalriLio.Oracle.Utils;
using static ZalriLio.Oracle.Utils.StringUtils;

namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
    /// <summary>
    /// Turns a degree of parallelism and an instance count into an Oracle PARALLEL clause. A null
    /// value means the setting is unspecified.
    /// </summary>
    public static class ParallelScripter
    {
        private const int NO_PARALLEL = 1;
        private const string DEFAULT_KEYWORD = "DEFAULT";
        
        /// <summary>
        /// Returns a string of a parallel clause based on the passed in degrees of parallelism and instances.
        /// </summary>
        /// <param name="parallelDegree"></param>
        /// <param name="parallelInstances"></param>
        /// <param name="beExplicit">set to true will force a returned value of either PARALLEL, NOPARALLEL or a valid clause. Will not return string.Empty</param>
        public static string GetParallelClause(short? parallelDegree, short? parallelInstances, bool beExplicit = false)
        {
            StringWriter parallelWriter = new StringWriter();
            
            // if PARALLEL_DEGREE_1
            if(parallelDegree.HasValue && parallelDegree == NO_PARALLEL &&
                parallelInstances.HasValue && parallelInstances == NO_PARALLEL)
            {
                if(!beExplicit)
                    return string.Empty;
                
                return "NOPARALLEL";
            }
            
            // if PARALLEL_(DEFAULT_/NUMBER?)
            if(!parallelDegree.HasValue && !parallelInstances.HasValue)
            {
            	return "PARALLEL";
            }
            
            // doing our best here to make this look a little nicer
            parallelWriter.Append("PARALLEL ");
            
            // if the instances is set but DOP is not, then oracle sets DOP to match it.
            // if DOP is defined but not instances, then it makes instances match SIEVE_MAX_SGA_INSTANCES_PER_QUERY
            if((parallelInstances.HasValue && parallelInstances.Value != NO_PARALLEL) || (parallelDegree.HasValue && !parallelInstances.HasValue))
            {
                parallelWriter.Append("(DEGREE ");
                if(parallelDegree.HasValue)
                {
                    parallelWriter.Append(parallelDegree.Value);
                }
                else
                {
                    parallelWriter.Append(DEFAULT_KEYWORD);
                }

                parallelWriter.Append(" INSTANCES ");

                // if we move above a default instance count, but don't specify DOP we get DEFAULT for the DOP and INSTANCES
                parallelWriter.Append(!parallelInstances.HasValue ? DEFAULT_KEYWORD : parallelInstances.Value.ToString());
                parallelWriter.Append(')');
            }
            else
            {
                // degrees is defined and instances is not, this effectively clones the SIEVE_MAX_SGA_INSTANCES_PER_QUERY value
                if (parallelDegree.HasValue)
                {
                    parallelWriter.Append(parallelDegree.Value);
                } else {
                    // we get here when PARALLEL and PARALLEL_INSTANCE are null
                    parallelWriter.Append("(DEGREE DEFAULT)");
                }
            }
            
            return parallelWriter.ToString();
        }
    }
}
