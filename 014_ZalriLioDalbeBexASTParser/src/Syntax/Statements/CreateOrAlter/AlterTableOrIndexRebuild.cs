/*
 * Models a REBUILD command on a table or index. The first child is either a partition option or an
 * optional ON option, and its next sibling holds the WITH options. RebuildPartition, RebuildAll
 * and RebuildPartitionSingle classify that first child. DataCompressionOptions uses the
 * classification to decide whether the compression options found get a parsed partition number or
 * 0. OptionObject separately picks out an option-object child.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using antlr.collections;
using ZalriLio.DalbeBex.ASTParser.Resolvers;
using ZalriLio.DalbeBex.ASTParser.Syntax.General;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
    public class AlterTableOrIndexRebuild : AlterCommand
    {
	    /// <summary>
	    /// A first child of the partition rule must have a child of its own, such as ALL or the
	    /// partition number. Any rule other than the optional ON option is rejected.
	    /// </summary>
	    public override AST CheckStructure()
	    {
		    var baseExplanation = base.CheckStructure();
		    if (baseExplanation != null)
			    return baseExplanation;

		    var alterOption = getFirstChild();
		    if (alterOption == null)
			    return baseExplanation;
		    if (alterOption.Type == ANTLRASTTokenTypes.RULE_alter_partition_option)
		    {
			    if (alterOption.getFirstChild() == null)
					return this;
		    }
		    else if (alterOption.Type != ANTLRASTTokenTypes.RULE_optional_alter_option_on)
			    return this;

		    return null;
	    }

	    public bool RebuildAll
	    {
		    get
		    {
			    // True when the first child's own first child is the ALL token, as in
			    // PARTITION=ALL.
			    return getFirstChild() != null && getFirstChild().getFirstChild().Type == ANTLRASTTokenTypes.ALL;
		    }
	    }

		public bool RebuildPartition
		{
			get
			{
				return getFirstChild() != null && getFirstChild().Type == ANTLRASTTokenTypes.RULE_alter_partition_option;
			}
		}

		/// <summary>
		/// PARTITION=1 makes RebuildPartition true and RebuildAll false, so this is true;
		/// PARTITION=ALL makes it false.
		/// </summary>
		public bool RebuildPartitionSingle
		{
			get
			{
				return RebuildPartition && !RebuildAll;
			}
		}

		public ICollection<DataCompressionOption> DataCompressionOptions
		{
			get
			{
				if (getFirstChild() == null)
					return new Collection<DataCompressionOption>();

				// ALTER TABLE [dbo].[Customer] REBUILD PARTITION=1 WITH (DATA_COMPRESSION = PAGE)
				if (RebuildPartitionSingle)
				{
					// SingleOrDefault gives null when there is no data-compression option and
					// throws when there is more than one.
					var compressionOption = getFirstChild().getNextSibling()
						.GetChildren().SingleOrDefault(option => option.Type == ANTLRASTTokenTypes.RULE_data_compression);
					if (compressionOption == null)
					{
						return new Collection<DataCompressionOption>();
					}

					// The partition number is taken from the partition option's first grandchild
					// and parsed with int.Parse. For PARTITION=1, the option is built with 1.
					var dirtyNumberString = getFirstChild().getFirstChild().getFirstChild().getText();

					return new Collection<DataCompressionOption>
					{
						new DataCompressionOption(compressionOption,int.Parse(dirtyNumberString))																		
					};
				}


				// ALTER TABLE [dbo].[Customer] REBUILD WITH (DATA_COMPRESSION = PAGE)
				// ALTER TABLE [dbo].[Customer] REBUILD ALL PARTITION=ALL WITH (DATA_COMPRESSION = PAGE)
				var allCompressionOptions = GetDataCompressionOptionsFromOptionsRoot(getFirstChild().getNextSibling());
			 	return allCompressionOptions;
			}
		}

		/// <summary>
		/// Every data-compression option under the options root is returned with partition number
		/// 0, in the order the options appear.
		/// </summary>
		private static List<DataCompressionOption> GetDataCompressionOptionsFromOptionsRoot(Element optionsRoot)
		{
			var compressionOption = optionsRoot
				.GetChildren().Where(option => option.Type == ANTLRASTTokenTypes.RULE_data_compression)
				.Select(option => new DataCompressionOption(option,0));		
			
			return compressionOption.ToList();
		}
		
		/// <summary>
		/// Null when no child is an option object. SingleOrDefault throws when there are several.
		/// </summary>
		public Element OptionObject
        {
            get
            {
                return GetChildren().SingleOrDefault(x => x.Type == ANTLRASTTokenTypes.RULE_option_object);
            }
        }		
	}
}
