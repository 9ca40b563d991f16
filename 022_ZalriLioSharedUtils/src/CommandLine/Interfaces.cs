using System.Collections.Generic;
using System.Security.Permissions;

namespace ZalriLio.Shared.Utils.CommandLine
{
    /// <remarks>
    /// Allows us to create new rules.  This is a Factory pattern, were all other factories 
    /// depend on this interface.
    /// </remarks>
    public interface IRuleFactory
    {
        /// <summary>
        /// LinkDemand checks only the immediate caller, which must carry the matching strong-name
        /// key. This restricts direct callers of implementations to signed code.
        /// </summary>
        [StrongNameIdentityPermission(SecurityAction.LinkDemand, PublicKey = ZalriLioKeys.ZalriLioPublicKeyWith0x)]
        List<Rule> CreateRule(RuleType type, IList<string> descriptor);
    }
    
    /// <remarks>
    /// Allows us to match a rule instance.  This is a Strategy pattern.  Note: a rule matcher is 
    /// paired to a particular rule instance.  A single rule instance can have many matchers.  This 
    /// allows us to have different types of constraints in a single rule (ie. we can have a string 
    /// constraint and a size constraint on a single rule instance.
    /// </remarks>
    public interface IRuleMatcher
    {
        /// <summary>
        /// targetValues lets one target carry several values, such as a name and a size, so
        /// different matchers on one rule can each check their own constraint.
        /// </summary>
        [StrongNameIdentityPermission(SecurityAction.LinkDemand, PublicKey = ZalriLioKeys.ZalriLioPublicKeyWith0x)]
        RuleMatchResult Matches(Rule rule, string target, params object[] targetValues);
    }
    
    /// <remarks>
    /// Allows us to create new matchers.  This is a Factory design pattern, where all factories depend on this 
    /// interface.
    /// </remarks>
    public interface IRuleMatcherFactory
    {
           /// <summary>
           /// Each call creates a matcher bound to the given rule, so a rule can have several
           /// matchers.
           /// </summary>
           [StrongNameIdentityPermission(SecurityAction.LinkDemand, PublicKey = ZalriLioKeys.ZalriLioPublicKeyWith0x)]
           IRuleMatcher CreateMatcher(Rule rule);
    }
}
