namespace ZalriLio.Shared.Utils.CommandLine
{
    /// <summary>
    /// Messages of the command-line parser, its meta-definition checks and its logger. Each
    /// {n} is filled by the caller's string.Format.
    /// </summary>
    internal static class Strings
    {
        internal const string ERR_ACCESSDENIED = "Access to the file '{0}' was denied: {1}";
        internal const string ERR_ATLEASTONEREQUIRED = "At least one of the following switches is required: {0}";
        internal const string ERR_BOTH = "You cannot specify both /{0} and /{1}.";
        internal const string ERR_DEPENDENTEXCLUSION = "The switch /{0} both depends on and excludes /{1}.";
        internal const string ERR_DEPENDS = "The switch /{0} requires /{1}.";
        internal const string ERR_DUPLICATEARGDEF = "The switch /{0} is defined more than once.";
        internal const string ERR_DUPLICATEENUMDEF = "The enumeration {0} is defined more than once.";
        internal const string ERR_DUPLICATESWITCH = "The switch /{0} can only be specified once.";
        internal const string ERR_EXCLUDES = "The switch /{0} cannot be used with /{1}.";
        internal const string ERR_EXCLUDINGDEPENDENCY = "The switch /{0} excludes /{1}, which it depends on.";
        internal const string ERR_ILLEGALARGSPEC = "The switch specification '{0}' is not valid.";
        internal const string ERR_INVALIDARG = "Unknown switch: /{0}";
        internal const string ERR_INVALIDARGBECAUSEOFMISSINGSLASH = "The argument '{0}' is not valid: switches start with '/'.";
        internal const string ERR_INVALIDARGINXML = "The switch /{0} cannot be used in an argument file.";
        internal const string ERR_INVALIDARGOVERRIDE = "The switch /{0} overrides a switch of {1} without being marked as an override.";
        internal const string ERR_INVALIDCOMPOUNDENUMREF = "The compound switch /{0} refers to the undefined enumeration {1}.";
        internal const string ERR_INVALIDCOMPOUNDTYPE = "The compound switch /{0} has a subtype of a type that is not allowed.";
        internal const string ERR_INVALIDENUMDEFAULT = "The default value '{0}' is not a value of the enumeration {1} of the switch /{2}.";
        internal const string ERR_INVALIDENUMOVERRIDE = "The enumeration {0} overrides an enumeration of {1} without being marked as an override.";
        internal const string ERR_INVALIDENUMREF = "The switch /{0} refers to the undefined enumeration {1}.";
        internal const string ERR_INVALIDMETADEFNAMESPACE = "The command-line definition must be in the namespace '{0}', not '{1}'.";
        internal const string ERR_INVALIDPATH = "The value of the switch /{0} is not a valid path.";
        internal const string ERR_INVALIDVALUE = "The value of the switch /{0} is not valid: '{1}'";
        internal const string ERR_MISSINGREQUIRED = "Missing required switches: {0}";
        internal const string ERR_NOCOMPOUNDTYPE = "The compound switch /{0} has no compound definition.";
        internal const string ERR_NOVALUES = "The switch /{0} needs a value.";
        internal const string ERR_OUTPUTFILEEXISTS = "The output file '{0}' already exists; use /force to overwrite it.";
        internal const string ERR_PARSEMETADEFINITION = "The command-line definition could not be read: {0}";
        internal const string ERR_REDIRECTING = "Could not redirect the output to '{0}': {1}";
        internal const string ERR_REPORTXMLEXCEPTION = "The XML file '{0}' could not be read: {1}";
        internal const string ERR_REPORTXMLFILENOTFOUND = "The XML file '{0}' was not found.";
        internal const string ERR_REPORTXMLSCHEMAEXCEPTION = "The XML file '{0}' does not match its schema: {1}";
        internal const string ERR_REQUIREDEXCLUDED = "The switch /{0} excludes the required switches {1}.";
        internal const string ERR_SELFDEPENDENCY = "The switch /{0} depends on itself.";
        internal const string ERR_SELFEXCLUSION = "The switch /{0} excludes itself.";
        internal const string ERR_UNDEFINEDDEPENDENCY = "The switch /{0} depends on the undefined switch /{1}.";
        internal const string ERR_UNDEFINEDEXCLUSION = "The switch /{0} excludes the undefined switch /{1}.";
        internal const string ERR_UNUSABLEARGUMENT = "The switch /{0} can never be used, because of /{1}.";
        internal const string ERR_VALIDATEMETADEFINITION = "The command-line definition is not valid: {0}";
        internal const string ERR_VALUESNOTACCEPTED = "The switch /{0} does not take a value.";
        internal const string ERR_XMLIOERROR = "The XML file '{0}' could not be read: {1}";
        internal const string ERR_XMLVALIDATIONERROR = "The XML file is not valid: {0}";
        internal const string ERR_XMLWRONGFORMAT = "The XML root element '{0}' is not an argument file.";
        internal const string FORMAT_DEBUG = "Debug: {0}";
        internal const string FORMAT_ERROR = "Error: {0}";
        internal const string FORMAT_FATALERROR = "Fatal error: {0}";
        internal const string FORMAT_UNHANDLEDEXCEPTION = "Unhandled exception: {0}";
        internal const string FORMAT_WARNING = "Warning: {0}";
        internal const string LOG_REDIRECTING = "Writing the output to '{0}'.";
        internal const string PROMPT_MOREINFO = "For more information, type {0} /?";
        internal const string TEXT_CAUSEDBY = "Caused by:";
        internal const string WARN_WRONGLYESCAPEDQUOTE = "The argument '{0}' ends in \\\"; a backslash before a closing quote escapes it. End the path without a backslash, or double it.";
    }

    /// <summary>
    /// Messages of the checks on one argument's definition.
    /// </summary>
    internal static class ArgDefinitionStrings
    {
        internal const string ERR_CANNOTSPECIFYDEFAULT = "The switch /{0} takes no value, so it cannot have a default.";
        internal const string ERR_CANNOTSPECIFYRANGE = "The switch /{0} takes no value, so it cannot have a range.";
        internal const string ERR_CANNOTSPECIFYTYPE = "The switch /{0} takes no value, so it cannot have a type.";
        internal const string ERR_DEFAULTFORMAT = "The default of the switch /{0} is not a {1}: '{2}'";
        internal const string ERR_DEFAULTNOTINRANGE = "The default of the switch /{0} is out of its range: {1}";
        internal const string ERR_DEFAULTOVERFLOW = "The default of the switch /{0} is too large for a {1}: '{2}'";
        internal const string ERR_DUPLICATEVALUEORALIAS = "The value or alias '{0}' appears more than once in the enumeration {1}.";
        internal const string ERR_ILLEGALTYPE = "The type {0} of the switch /{1} is not numeric.";
        internal const string ERR_MAXFORMAT = "The maximum of the switch /{0} is not a {1}: '{2}'";
        internal const string ERR_MAXOVERFLOW = "The maximum of the switch /{0}, '{1}', is too large for a {2}.";
        internal const string ERR_MINFORMAT = "The minimum of the switch /{0} is not a {1}: '{2}'";
        internal const string ERR_MINGREATERTHANMAX = "The minimum of the switch /{0} is greater than its maximum.";
        internal const string ERR_MINOVERFLOW = "The minimum of the switch /{0}, '{1}', is too large for a {2}.";
        internal const string ERR_NOCHILDNODES = "A compound definition needs subtype elements.";
        internal const string ERR_NONNUMERICRANGE = "The switch /{0} is not numeric, so it cannot have a range.";
        internal const string ERR_NOSUBTYPES = "A compound definition needs at least two subtypes.";
        internal const string ERR_VALUENOTINRANGE = "The value {1} of the switch /{0} is outside the range {2} to {3}.";
        internal const string ERR_VALUEOVERFLOW = "The value {1} of the switch /{0} is outside the range {2} to {3}.";
    }

    /// <summary>
    /// Messages of the include and exclude rules.
    /// </summary>
    internal static class RulesStrings
    {
        internal const string ERR_ALLDISALLOWED = "'{0}' cannot be used in an object type rule.";
        internal const string ERR_INVALIDDEFINITION = "The rule has too {0} parts.";
        internal const string ERR_INVALIDTARGETTYPE = "The rule for {0} cannot be used for {1}.";
        internal const string ERR_NULLDEFINITION = "The rule has no definition.";
        internal const string ERR_OBJECTNAMEARRAYLENGTH = "Expected one object name, got {0}.";
        internal const string ERR_OBJECTNAMENOTASTRING = "The object name '{0}' is not a string.";
        internal const string ERR_REGEXPARSE = "The expression '{0}' is not a valid regular expression: {1}";
        internal const string WORD_FEW = "few";
        internal const string WORD_MANY = "many";
    }
}
