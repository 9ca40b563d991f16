/*
 * Shows a type reference as a browser node. The label is a short name when the reference shares a
 * namespace with the Context type, and the full name with resolution scope otherwise. Activating
 * the node navigates the browser to the referenced type. Copy writes this node and any expanded
 * descendants as an indented text list.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Annotations;
using App.Resources;
using Reflector;
using Reflector.CodeModel;

namespace Reflector.Application.Browser
{
	internal class TypeReferenceItem:
		AssemblyBrowserItem
	{
		private ITypeReference context;

		public ITypeReference TypeReference
		{
			set
			{
				this.Value = value;
				// If looking up the icon, colour or label throws NullReferenceException, the node
				// falls back to a fixed image index. In that case the text is not updated.
				try
				{
					this.ImageIndex = this.SelectedImageIndex = IconHelper.GetImageIndex(value);
					this.ForeColor = Color.FromArgb(IconHelper.GetColor(value));
					this.UpdateText();
				}
				catch (NullReferenceException)
				{
					this.ImageIndex = this.SelectedImageIndex = 166;
				}
			}
			get { return (ITypeReference)this.Value; }
		}

		public ITypeReference Context
		{
			set
			{
				this.context = value;
				// Changing the context can switch the label between the short and scoped forms, so
				// the text is recomputed.
				this.UpdateText();
			}
			get { return this.context; }
		}
		
		public override string CommandBar
		{
			get { return StringTable2.ReadSegment70802(); }
		}

		public override void Activate()
		{
			this.GoToTypeDeclaration();
		}

		public override void Execute(string commandName)
		{
			if (commandName == StringTable2.ReadSegment82462())
				this.Copy();
			else if (commandName == StringTable2.ReadSegment69538())
				this.GoToTypeDeclaration();
			else
				base.Execute(commandName);
		}

		public override bool QueryStatus(string commandName)
		{
			if ((commandName == StringTable2.ReadSegment82462()) || (commandName == StringTable2.ReadSegment69538()))
				return true;
			return base.QueryStatus(commandName);
		}

		[FeatureUsage]
		public void GoToTypeDeclaration()
		{
			ReflectorCustomDialog.FeatureReporting.ReflectorUsageReporter.FeatureUsed(314);
			IAssemblyBrowser service = (IAssemblyBrowser)this.GetService(typeof(IAssemblyBrowser));
			// If no browser service is available, nothing happens.
			if (service != null)
				service.ActiveItem = this.TypeReference;
		}

		[FeatureUsage]
		private void Copy()
		{
			ReflectorCustomDialog.FeatureReporting.ReflectorUsageReporter.FeatureUsed(302);
			using (StringWriter writer = new StringWriter(CultureInfo.InvariantCulture))
			{
				this.Write(writer, string.Empty, new TreeNode[] {this});
				this.CopyToClipboard(writer.ToString());
			}
		}

		/// <summary>
		/// The empty override means the base class's collapse handling never runs for this node.
		/// </summary>
		protected override void OnCollapseItem(EventArgs e)
		{
			// Do nothing
		}

		private void UpdateText()
		{
			if (this.TypeReference != null)
			{
				// Example: with context System.IO.Stream, a reference to a type in System.IO gets
				// the short name, while a reference in System gets its name with resolution scope.
				if ((this.Context != null) && (this.TypeReference.Namespace == this.Context.Namespace))
				{
					this.Text = Helper.GetName(this.TypeReference);
				}
				else
					this.Text = Helper.GetNameWithResolutionScope(this.TypeReference);
			}
		}
		/// <summary>
		/// Each node is written on its own line with its scoped name. Children are written only
		/// when the node is expanded, indented one extra step per level. Every node in the
		/// collection must be a TypeReferenceItem, because the foreach casts each one.
		/// </summary>
		private void Write(StringWriter writer, string indentation, ICollection nodes)
		{
			foreach (TypeReferenceItem item in nodes)
			{
				writer.Write(indentation);
				writer.Write(Helper.GetNameWithResolutionScope(item.TypeReference));
				writer.WriteLine();
				if (item.IsExpanded)
					this.Write(writer, indentation + StringTable2.DecodeSpan78474x2(), item.Nodes);
			}
		}
	}
}
