/*
 * Base for parameter completion candidates, wrapping a schema Parameter. Name and both completion
 * texts are the parameter's name. Type information is the parameter's fully qualified type name
 * plus a size suffix from StoredProcedure.SizeSuffix. Subclasses add the routine the parameter
 * belongs to.
 */
using System;
using System.Globalization;

using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SqlPrompt.Engine.Candidates
{
    public abstract class ParameterCandidate : AbstractCandidate, IParameterInfo, ISqlTypedInfo
    {
        #region Private Fields

        private Parameter parameter;

        #endregion

        #region Protected Constructors
        
        protected ParameterCandidate (Parameter parameter)
        {
            if (parameter == null)
                throw new ArgumentNullException("parameter");

            this.parameter = parameter;
        }

        #endregion

        #region Public Properties

        public Parameter Parameter
        {
            get { return parameter; }
        }

        #endregion

        #region AbstractCandidate Overrides

        public override string Name
        {
            get { return parameter.Name; }
        }

        public override bool HasOwner
        {
            get { return false; }
        }

        public override string Owner
        {
            get { return null; }
        }

        public override string CompletionName
        {
            // Formatting with "{0}" yields the name itself, with a null name becoming an empty
            // string.
            get { return string.Format(CultureInfo.CurrentUICulture, "{0}", parameter.Name); }
        }

        public override string CompletionText
        {
            get { return CompletionName; }
        }

        public override SqlPromptObjectType ObjectType
        {
            get { return SqlPromptObjectType.Parameter; }
        }

        public override bool IsSystemObject
        {
            get { return false; }
        }

        #endregion

        #region Implementation of IParameterInfo

        /// <summary>
        /// True when TypeString is non-empty; a subclass overriding TypeString changes this result
        /// too.
        /// </summary>
        public virtual bool IsTypeKnown
        {
            get
            {
                string type = this.TypeString;

                return type != null &&
                       type.Length > 0;
            }
        }

        public virtual string TypeString
        {
            // String concatenation turns null parts into empty text, so this base version returns
            // an empty string rather than null when both parts are missing.
            get { return parameter.FullyQualifiedTypeName + StoredProcedure.SizeSuffix(parameter); }
        }

        public bool IsOutput
        {
            get { return parameter.IsOutput; }
        }

        #endregion
    }
}
