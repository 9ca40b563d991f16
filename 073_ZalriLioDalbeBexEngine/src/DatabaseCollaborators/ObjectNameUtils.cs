/*
 * Handles SQL object names in three ways: it wraps a dotted name in brackets, splits a qualified
 * name into server, database, owner and object, and rewrites the name in a CREATE statement's
 * text. The rewrite tokenises the text and walks a state machine from CREATE, through the object
 * type, to the old owner and name. It drops the old name, emits the new qualified name in its
 * place, and for triggers repeats this for the table after ON. Once it reaches Done, the rest of
 * the original text is copied unchanged.
 */
using System.Text;
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.DatabaseCollaborators
{
    public static class ObjectNameUtils
    {
        /// <summary>
        /// Empty names and names that already contain a bracket come back unchanged. Otherwise the
        /// name is split at its first dot, so "dbo.Orders" becomes "[dbo].[Orders]"; that split
        /// needs the name to contain a dot.
        /// </summary>
        internal static string GetFullyQualifiedName(string name)
        {
            if (name.Length == 0)
            {
                return name;
            }
            else if (name.IndexOf('[') > -1)
            {
                return name;
            }

            int pos = name.IndexOf('.');
            string temp = string.Format("[{0}].[{1}]", name.Substring(0, pos), name.Substring(pos + 1));

            return temp;
        }

        /// <summary>
        /// Names are taken from the end of the list. With three names, the last is the object, the
        /// middle one the owner and the first the database, while serverName stays empty.
        /// </summary>
        public static void ParseObjectName(string fullyQualifiedName, out string serverName, out string databaseName, out string ownerName, out string objectName)
        {
            List<string> names = Utils.RetrieveNames(fullyQualifiedName);
            serverName = string.Empty;
            databaseName = string.Empty;
            ownerName = string.Empty;
            objectName = string.Empty;
            if (names.Count > 0)
            {
                objectName = names[names.Count - 1];
            }
            if (names.Count > 1)
            {
                ownerName = names[names.Count - 2];
            }
            if (names.Count > 2)
            {
                databaseName = names[names.Count - 3];
            }
            if (names.Count > 3)
            {
                serverName = names[names.Count - 4];
            }
        }

        /// <summary>
        /// States of the scan in FixTextualObjectName. Error makes it return the input text, and
        /// Done makes it copy the remaining text after the new name.
        /// </summary>
        private enum FixTextualObjectTypeState
        {
            Start,
            FoundCreate,
            FoundObjectTypeOrOn,
            FoundObjectOwnerOrName,
            LookingForName,
            CheckingForThreePartNames,
            Done,
            Error
        }

        /// <summary>
        /// Non-trigger form with no parent name; the refactored flag is discarded.
        /// </summary>
        internal static string FixTextualObjectName(string text, string newOwner, string newName, bool quotedIdentifiers)
        {
            bool refactored;
            return ObjectNameUtils.FixTextualObjectName(text, newOwner, newName, null, null, quotedIdentifiers, false, out refactored);
        }

        internal static string FixTextualObjectName(string text, string newOwner, string newName, string newParentOwner, 
            string newParentName, bool quotedIdentifiers, bool trigger, out bool refactored)
        {
            StringBuilder result = new StringBuilder();
            refactored = false;
            FixTextualObjectTypeState state = FixTextualObjectTypeState.Start;
            // Holds token text seen after the first name part until the next significant token
            // shows whether that part was an owner or the whole name.
            StringBuilder afterObjectNameOrOwner = new StringBuilder();
            IEnumerable<ParserHelperToken> t = ParserHelperTokeniser.Tokenise(text);
            foreach (ParserHelperToken token in t)
            {
                // Only words, keywords and, when quotedIdentifiers is set, string tokens move the
                // state machine. Other token types go straight to the output step below.
                if (token.TokenType == ParserHelperTokenType.Normal || token.TokenType == ParserHelperTokenType.Keyword || quotedIdentifiers && token.TokenType == ParserHelperTokenType.String)
                {
                    // Upper-casing makes the keyword checks case-insensitive, so "create view"
                    // matches.
                    string value = token.Value.ToUpperInvariant();
                    switch (state)
                    {
                        case FixTextualObjectTypeState.Start:
                            if (value == "CREATE")
                            {
                                state = FixTextualObjectTypeState.FoundCreate;
                            }
                            break;
                        case FixTextualObjectTypeState.FoundCreate:
                            // Any other word leaves the state at FoundCreate, so later tokens are
                            // still checked for one of these types.
                            if (value == "VIEW" || value == "TRIGGER" || value == "FUNCTION" || value == "PROC" || value == "PROCEDURE" || value == "DEFAULT" || value == "RULE")
                            {
                                state = FixTextualObjectTypeState.FoundObjectTypeOrOn;
                            }
                            break;
                        case FixTextualObjectTypeState.FoundObjectTypeOrOn:
                            if (value != ".")
                            {
                                state = FixTextualObjectTypeState.FoundObjectOwnerOrName;
                            }
                            // The first significant token after the type, or after ON, is the old
                            // name's first part. The continue skips the output step, so that token
                            // is dropped.
                            continue;
                        case FixTextualObjectTypeState.FoundObjectOwnerOrName:
                            // A dot means the part just dropped was the owner. The dot and the
                            // held text are dropped too, because the new name is emitted whole.
                            if (value == ".")
                            {
                                state = FixTextualObjectTypeState.LookingForName;
                                continue;
                            }
                            else
                            {
                                // A word with no dot before it means the dropped part was the
                                // whole name. The new name is emitted, then the held text, then
                                // NewOwner checks whether this word is a trigger's ON.
                                result.Append(Utils.BuildFullyQualifiedName(newOwner, newName));
                                result.Append(afterObjectNameOrOwner);
                                state = NewOwner(ref newOwner, ref newName, ref trigger, newParentOwner, newParentName, value, afterObjectNameOrOwner);
                            }
                            break;
                        case FixTextualObjectTypeState.LookingForName:
                            if (value == ".")
                            {
                                // A second dot means a name of three or more parts, which is not
                                // rewritten: Error returns the input text.
                                state = FixTextualObjectTypeState.Error;
                            }
                            else
                            {
                                // This token is the old object name. The new qualified name
                                // replaces owner and name together, and the continue drops the old
                                // token.
                                result.Append(Utils.BuildFullyQualifiedName(newOwner, newName));
                                state = FixTextualObjectTypeState.CheckingForThreePartNames;
                                continue;
                            }
                            break;
                        case FixTextualObjectTypeState.CheckingForThreePartNames:
                            if (value == ".")
                            {
                                state = FixTextualObjectTypeState.Error;
                            }
                            else
                            {
                                state = NewOwner(ref newOwner, ref newName, ref trigger, newParentOwner, newParentName, value, new StringBuilder());
                            }
                            break;
                    }
                }
                // Output step for every token that did not continue above.
                switch (state)
                {
                    case FixTextualObjectTypeState.FoundObjectOwnerOrName:
                        // Held back rather than written, since its place depends on whether a dot
                        // follows.
                        afterObjectNameOrOwner.Append(token.Value);
                        break;

                    case FixTextualObjectTypeState.Error:
                        return text;

                    case FixTextualObjectTypeState.Done:
                        // If the rebuilt prefix already equals the start of the text, the input is
                        // returned and refactored stays false.
                        if (text.StartsWith(result.ToString()))
                        {
                            return text;
                        }
                        refactored = true;
                        // The rest of the text, from the token that ended the name onward, is
                        // copied verbatim.
                        result.Append(text, token.StartIndex, text.Length - token.StartIndex);
                        return result.ToString();

                    default:
                        result.Append(token.Value);
                        break;
                }
            }
            // Reached when the tokens run out before Done or Error; refactored stays false.
            return result.ToString();
        }

        /// <summary>
        /// Decides what follows a completed name. For a trigger, ON switches the target to the
        /// parent owner and name, clears the held text and clears the caller's trigger flag, so
        /// this happens once. It then sends the scan back to read the table name. Every other case
        /// returns Done.
        /// </summary>
        private static FixTextualObjectTypeState NewOwner(ref string newOwner, ref string newName, ref bool trigger, string newParentOwner, string newParentName, string value, StringBuilder afterObjectNameOrOwner)
        {
            if (trigger)
            {
                if (value == "ON")
                {
                    newOwner = newParentOwner;
                    newName = newParentName;
                    trigger = false;
                    afterObjectNameOrOwner.Length = 0;
                    return FixTextualObjectTypeState.FoundObjectTypeOrOn;
                }
                else
                {
                    return FixTextualObjectTypeState.Done;
                }
            }
            else
            {
                return FixTextualObjectTypeState.Done;
            }
        }
    }
}
