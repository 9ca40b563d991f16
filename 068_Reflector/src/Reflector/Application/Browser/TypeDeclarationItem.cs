/*
 * Shows a type declaration as a node in the assembly browser tree and builds its children only
 * when the node is expanded. The TypeDeclaration setter fills in the node's label, icon and
 * colour, then prepares it. Expanding adds these children in order: base-type and derived-type
 * nodes, nested types, then methods, properties, events and fields. Inherited members are included
 * when either the configuration setting or the node's own toggle asks for them. The Find methods
 * expand the node first, so they can be called on a node that has not been opened yet. Execute and
 * QueryStatus send the node's commands to its private actions or to the base class.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Annotations;
using App.Resources;
using Reflector;
using Reflector.CodeModel;

namespace Reflector.Application.Browser
{
	internal class TypeDeclarationItem:
		AssemblyBrowserItem
	{
		/// <summary>
		/// The node's own inherited-members flag, changed only by ToggleInheritedMembers. It is
		/// combined with the configuration setting by OR, so while that setting is on, clearing
		/// this flag still leaves inherited members shown.
		/// </summary>
		private bool showInheritedMembers;

		public ITypeDeclaration TypeDeclaration
		{
			set
			{
				// The declaration is stored as the node's Value, which the getter casts back to
				// ITypeDeclaration.
				this.Value = value;
				this.Text = Helper.GetName(value);
				this.ImageIndex = this.SelectedImageIndex = IconHelper.GetImageIndex(value);
				this.ForeColor = Color.FromArgb(IconHelper.GetColor(value));
				// Preparing adds a placeholder child so the node can be expanded. The real
				// children are built later, in OnExpandItem.
				this.PerformPrepareItem();
			}
			get { return (ITypeDeclaration)this.Value; }
		}

		public override string CommandBar
		{
			get { return StringTable2.LookupText021(); }
		}

		public override void Activate()
		{
			this.ShowDisassembler();
		}

		public override void Write(IFormatter formatter, ILanguage language, ILanguageWriterConfiguration configuration)
		{
			// The language supplies a writer bound to this formatter and configuration, and the
			// whole type declaration is written through it.
			ILanguageWriter writer = language.GetWriter(formatter, configuration);
			writer.WriteTypeDeclaration(this.TypeDeclaration);
		}

		internal TypeDeclarationItem FindTypeDeclarationItem(ITypeDeclaration typeDeclaration)
		{
			// Expanding first makes sure the child nodes exist before the search. Only direct
			// children are checked, so this finds nested types one level down.
			this.PerformExpandItem();
			
			foreach (AssemblyBrowserItem node in this.Nodes)
			{
				TypeDeclarationItem typeDeclarationItem = node as TypeDeclarationItem;
				
				if ((typeDeclarationItem != null) && typeDeclaration.Equals(typeDeclarationItem.TypeDeclaration))
					return typeDeclarationItem;
			}
			
			return null;
		}

		/// <summary>
		/// Searches direct children, and also looks inside property and event nodes, whose own
		/// FindMemberDeclarationItem handles the members listed under them. Returns null if nothing
		/// matches.
		/// </summary>
		internal MemberDeclarationItem FindMemberDeclarationItem(IMemberDeclaration memberDeclaration)
		{
			this.PerformExpandItem();
			
			foreach (AssemblyBrowserItem node in this.Nodes)
			{
				MemberDeclarationItem memberDeclarationItem = node as MemberDeclarationItem;
				
				if ((memberDeclarationItem != null) && memberDeclaration.Equals(memberDeclarationItem.MemberDeclaration))
					return memberDeclarationItem;
				
				PropertyDeclarationItem propertyDeclarationItem = node as PropertyDeclarationItem;
				
				if (propertyDeclarationItem != null)
				{
					memberDeclarationItem = propertyDeclarationItem.FindMemberDeclarationItem(memberDeclaration);
					if (memberDeclarationItem != null)
					{
						return memberDeclarationItem;
					}
				}
				
				EventDeclarationItem eventDeclarationItem = node as EventDeclarationItem;
				
				if (eventDeclarationItem != null)
				{
					memberDeclarationItem = eventDeclarationItem.FindMemberDeclarationItem(memberDeclaration);
					if (memberDeclarationItem != null)
					{
						return memberDeclarationItem;
					}
				}
			}
			
			return null;
		}

		protected override void OnExpandItem(EventArgs e)
		{
			IConfigurationManager configurationManager = (IConfigurationManager)this.GetService(typeof(IConfigurationManager));
			IConfiguration configuration = configurationManager[StringTable2.LookupConfigurationName()];
			// Inherited members are on when the configuration has the property and its value
			// differs from one particular table string. A missing property counts as off.
			bool showInheritedMembers = (configuration.HasProperty(StringTable2.ReadSegment103058()) && (configuration.GetProperty(StringTable2.ReadSegment103058()) != StringTable2.StringSegment206()));
			// If the configuration leaves inherited members off, the node's own toggle decides.
			if (!showInheritedMembers) showInheritedMembers = this.showInheritedMembers;
			this.ExpandItem(showInheritedMembers);
			base.OnExpandItem(e);
		}

		private void ExpandItem(bool showInheritedMembers)
		{
			// A type with no base type and no interfaces gets no base-type node.
			if ((this.TypeDeclaration.BaseType != null) || (this.TypeDeclaration.Interfaces.Count > 0))
			{
				BaseTypeItem item = new BaseTypeItem();
				this.Nodes.Add(item);
				item.TypeDeclaration = this.TypeDeclaration;
			}

			// Sealed types get no derived-type node, because no type can derive from them.
			if (!this.TypeDeclaration.Sealed)
			{
				DerivedTypeItem item = new DerivedTypeItem();
				this.Nodes.Add(item);
				item.TypeDeclaration = this.TypeDeclaration;
			}

			// Groups are appended in a fixed order. Sorting happens inside each group, never
			// across groups.
			this.Nodes.AddRange(this.GetNestedTypes(this.TypeDeclaration));
			this.Nodes.AddRange(this.GetMethods(this.TypeDeclaration, showInheritedMembers));
			this.Nodes.AddRange(this.GetProperties(this.TypeDeclaration, showInheritedMembers));
			this.Nodes.AddRange(this.GetEvents(this.TypeDeclaration, showInheritedMembers));
			this.Nodes.AddRange(this.GetFields(this.TypeDeclaration, showInheritedMembers));
		}
		private TreeNode[] GetNestedTypes(ITypeDeclaration value)
		{
			// Only nested types that the visibility configuration allows are listed. Each one gets
			// its own TypeDeclarationItem, which is prepared by its setter and so also expands
			// lazily.
			IVisibilityConfiguration cvc = (IVisibilityConfiguration)this.GetService(typeof(IVisibilityConfiguration));
			ArrayList nestedTypeDeclarationItems = new ArrayList();
			
			foreach (ITypeDeclaration type in Helper.GetNestedTypes(value, cvc))
			{
				TypeDeclarationItem item = new TypeDeclarationItem();
				item.TypeDeclaration = type;
				nestedTypeDeclarationItems.Add(item);
			}
			
			TreeNode[] nodes = new TreeNode[nestedTypeDeclarationItems.Count];
			nestedTypeDeclarationItems.CopyTo(nodes, 0);
			return nodes;
		}

		/// <summary>
		/// Lists the fields of value that pass the visibility filter and, when asked, recurses up
		/// the base-type chain. For example, for class B : A with inherited members on, B's own
		/// fields become declaration items, A's fields become reference items, and the combined
		/// list is sorted by node text.
		/// </summary>
		private TreeNode[] GetFields(ITypeDeclaration value, bool showInheritedMembers)
		{
			IVisibilityConfiguration cvc = (IVisibilityConfiguration)this.GetService(typeof(IVisibilityConfiguration));
			ArrayList fieldItems = new ArrayList();
			
			foreach (IFieldDeclaration field in Helper.GetFields(value, cvc))
			{
				// The comparison uses this node's type, not value. During recursion into a base
				// type, members declared there therefore become reference items.
				if (this.TypeDeclaration.Equals(field.DeclaringType))
				{
					FieldDeclarationItem item = new FieldDeclarationItem();
					item.FieldDeclaration = field;
					fieldItems.Add(item);
				}
				else
				{
					FieldReferenceItem item = new FieldReferenceItem();
					item.FieldReference = field;
					fieldItems.Add(item);
				}
			}
			
			if (showInheritedMembers)
			{
				if (value.BaseType != null)
				{
					// If the base type cannot be resolved, an error node is added and the walk up
					// the chain stops at that level.
					ITypeDeclaration baseTypeDeclaration = value.BaseType.Resolve();
					if (baseTypeDeclaration != null)
						fieldItems.AddRange(this.GetFields(baseTypeDeclaration, showInheritedMembers));
					else
					{
						ExceptionItem item = new ExceptionItem();
						item.Message = StringTable2.ReadSegment49094();
						fieldItems.Add(item);
					}
				}
				// Each recursive call sorts its own list. The final sort here orders the merged
				// list from every level by text. When inherited members are off, fields keep the
				// order the helper returned.
				fieldItems.Sort(new TreeNodeComparer());
			}
			
			TreeNode[] nodes = new TreeNode[fieldItems.Count];
			fieldItems.CopyTo(nodes, 0);
			return nodes;
		}

		/// <summary>
		/// Uses the same pattern as GetFields: declared methods become declaration items, methods
		/// from other types become reference items, and the base-type chain is walked and sorted
		/// only when inherited members are on.
		/// </summary>
		private TreeNode[] GetMethods(ITypeDeclaration value, bool showInheritedMembers)
		{
			IVisibilityConfiguration cvc = (IVisibilityConfiguration)this.GetService(typeof(IVisibilityConfiguration));
			ArrayList methodItems = new ArrayList();
			
			foreach (IMethodDeclaration method in Helper.GetMethods(value, cvc))
			{
				if (this.TypeDeclaration.Equals(method.DeclaringType))
				{
					MethodDeclarationItem item = new MethodDeclarationItem();
					item.MethodDeclaration = method;
					methodItems.Add(item);
				}
				else
				{
					MethodReferenceItem item = new MethodReferenceItem();
					item.MethodReference = method;
					methodItems.Add(item);
				}
			}
			
			if (showInheritedMembers)
			{
				if (value.BaseType != null)
				{
					ITypeDeclaration baseTypeDeclaration = value.BaseType.Resolve();
					if (baseTypeDeclaration != null)
						methodItems.AddRange(this.GetMethods(baseTypeDeclaration, showInheritedMembers));
					else
					{
						ExceptionItem item = new ExceptionItem();
						item.Message = StringTable2.ReadSegment49094();
						methodItems.Add(item);
					}
				}
				methodItems.Sort(new TreeNodeComparer());
			}
			
			TreeNode[] nodes = new TreeNode[methodItems.Count];
			methodItems.CopyTo(nodes, 0);
			return nodes;
		}

		/// <summary>
		/// Uses the same pattern as GetFields for properties. Declared properties become
		/// PropertyDeclarationItem nodes, which FindMemberDeclarationItem searches into.
		/// </summary>
		private TreeNode[] GetProperties(ITypeDeclaration value, bool showInheritedMembers)
		{
			IVisibilityConfiguration cvc = (IVisibilityConfiguration)this.GetService(typeof(IVisibilityConfiguration));
			ArrayList propertyItems = new ArrayList();
			
			foreach (IPropertyDeclaration property in Helper.GetProperties(value, cvc))
			{
				if (this.TypeDeclaration.Equals(property.DeclaringType))
				{
					PropertyDeclarationItem item = new PropertyDeclarationItem();
					item.PropertyDeclaration = property;
					propertyItems.Add(item);
				}
				else
				{
					PropertyReferenceItem item = new PropertyReferenceItem();
					item.PropertyReference = property;
					propertyItems.Add(item);
				}
			}
			
			if (showInheritedMembers)
			{
				if (value.BaseType != null)
				{
					ITypeDeclaration baseTypeDeclaration = value.BaseType.Resolve();
					if (baseTypeDeclaration != null)
						propertyItems.AddRange(this.GetProperties(baseTypeDeclaration, showInheritedMembers));
					else
					{
						ExceptionItem item = new ExceptionItem();
						item.Message = StringTable2.ReadSegment49094();
						propertyItems.Add(item);
					}
				}
				propertyItems.Sort(new TreeNodeComparer());
			}
			
			TreeNode[] nodes = new TreeNode[propertyItems.Count];
			propertyItems.CopyTo(nodes, 0);
			return nodes;
		}

		/// <summary>
		/// Uses the same pattern as GetFields for events. Declared events become
		/// EventDeclarationItem nodes, which FindMemberDeclarationItem also searches into.
		/// </summary>
		private TreeNode[] GetEvents(ITypeDeclaration value, bool showInheritedMembers)
		{
			IVisibilityConfiguration cvc = (IVisibilityConfiguration)this.GetService(typeof(IVisibilityConfiguration));
			ArrayList eventItems = new ArrayList();
			
			foreach (IEventDeclaration eventDeclaration in Helper.GetEvents(value, cvc))
			{
				if (this.TypeDeclaration.Equals(eventDeclaration.DeclaringType))
				{
					EventDeclarationItem item = new EventDeclarationItem();
					item.EventDeclaration = eventDeclaration;
					eventItems.Add(item);
				}
				else
				{
					EventReferenceItem item = new EventReferenceItem();
					item.EventReference = eventDeclaration;
					eventItems.Add(item);
				}
			}
			
			if (showInheritedMembers)
			{
				if (value.BaseType != null)
				{
					ITypeDeclaration baseTypeDeclaration = value.BaseType.Resolve();
					if (baseTypeDeclaration != null)
						eventItems.AddRange(this.GetEvents(baseTypeDeclaration, showInheritedMembers));
					else
					{
						ExceptionItem item = new ExceptionItem();
						item.Message = StringTable2.ReadSegment49094();
						eventItems.Add(item);
					}
				}
				eventItems.Sort(new TreeNodeComparer());
			}
			
			TreeNode[] nodes = new TreeNode[eventItems.Count];
			eventItems.CopyTo(nodes, 0);
			return nodes;
		}

		protected override void OnPrepareItem(EventArgs e)
		{
			// An empty child node gives the tree something to expand. OnExpandItem then builds the
			// real children.
			this.Nodes.Add(new AssemblyBrowserItem());
			base.OnPrepareItem(e);
		}
		public override void Execute(string commandName)
		{
			// Commands this item does not recognise go to the base class.
			if (commandName == StringTable2.ReadSegment82462())
				this.Copy();
			else if (commandName == StringTable2.ReadSegment54794())
				this.GoToBaseType();
			else if (commandName == StringTable2.ReadSegment25186())
				this.ToggleInheritedMembers();
			else if (commandName == StringTable2.ReadSegment862())
				this.ShowDocumentation();
			else if (commandName == StringTable2.ReadSegment228134())
				this.ShowDisassembler();
			else if (commandName == StringTable2.ReadSegment53464())
				this.ToggleBookmark();
			else if (commandName == StringTable2.ReadSegment231886())
				new MsdnHelp(this.TypeDeclaration).Navigate();
			else if (commandName == StringTable2.ReadSegment232354())
				new BingSearch(this.TypeDeclaration).Navigate();
			else if (commandName == StringTable2.ReadSegment233184())
				this.ShowAnalyzer();
			else
				base.Execute(commandName);
		}

		/// <summary>
		/// Most of this item's commands are always enabled. Two depend on the type, and anything
		/// else is left to the base class.
		/// </summary>
		public override bool QueryStatus(string commandName)
		{
			if ((commandName == StringTable2.ReadSegment82462()) ||
				(commandName == StringTable2.ReadSegment25186()) ||
				(commandName == StringTable2.ReadSegment862()) ||
				(commandName == StringTable2.ReadSegment228134()) ||
				(commandName == StringTable2.ReadSegment53464()) ||
				(commandName == StringTable2.ReadSegment232354()) ||
				(commandName == StringTable2.ReadSegment233184()))
				return true;
			if (commandName == StringTable2.ReadSegment54794())
				return !this.TypeDeclaration.Interface;
			if (commandName == StringTable2.ReadSegment231886())
				return new MsdnHelp(this.TypeDeclaration).Enabled;
			return base.QueryStatus(commandName);
		}

		[FeatureUsage]
		private void Copy()
		{
			ReflectorCustomDialog.FeatureReporting.ReflectorUsageReporter.FeatureUsed(302);
			this.CopyToClipboard(Helper.GetName(this.TypeDeclaration));
		}
		
		[FeatureUsage]
		private void GoToBaseType()
		{
			ReflectorCustomDialog.FeatureReporting.ReflectorUsageReporter.FeatureUsed(312);
			// With no base type nothing happens. Otherwise the browser is asked to select the base
			// type reference.
			if (this.TypeDeclaration.BaseType != null)
			{
				IAssemblyBrowser service = (IAssemblyBrowser)this.GetService(typeof(IAssemblyBrowser));
				service.ActiveItem = this.TypeDeclaration.BaseType;
			}
		}
		
		[FeatureUsage]
		private void ToggleInheritedMembers()
		{
			ReflectorCustomDialog.FeatureReporting.ReflectorUsageReporter.FeatureUsed(313);
			// Children are cleared and rebuilt right away through ExpandItem. This skips
			// OnExpandItem and base.OnExpandItem.
			this.Nodes.Clear();
			this.showInheritedMembers = !this.showInheritedMembers;
			// Rebuilds using the node's toggle together with the configuration value that
			// OnExpandItem also checks.
			IConfigurationManager configurationManager = (IConfigurationManager)this.GetService(typeof(IConfigurationManager));
			IConfiguration configuration = configurationManager[StringTable2.LookupConfigurationName()];
			bool showInheritedMembers = (configuration.HasProperty(StringTable2.ReadSegment103058()) && (configuration.GetProperty(StringTable2.ReadSegment103058()) != StringTable2.StringSegment206()));
			this.ExpandItem(showInheritedMembers || this.showInheritedMembers);
		}
		
		[FeatureUsage]
		private void ShowDocumentation()
		{
			ReflectorCustomDialog.FeatureReporting.ReflectorUsageReporter.FeatureUsed(306);
			IWindowManager windowManager = (IWindowManager)this.GetService(typeof(IWindowManager));
			windowManager.Windows[StringTable2.TextAt51564Len38()].Visible = true;
		}
		
		private bool CanGoToBaseType
		{
			get { return this.TypeDeclaration.BaseType != null; }
		}

		/// <summary>
		/// Orders tree nodes by their displayed Text with string.CompareTo, which is a
		/// culture-sensitive comparison. Every element must be a TreeNode, or the cast throws.
		/// </summary>
		private class TreeNodeComparer:
			IComparer
		{
			public int Compare(object obj1, object obj2)
			{
				TreeNode n1 = (TreeNode)obj1;
				TreeNode n2 = (TreeNode)obj2;
				return n1.Text.CompareTo(n2.Text);
			}
		}
	}
}
