// Stands in for the antlr 2 runtime's tree classes (AST, BaseAST, CommonAST, ASTPair,
// ASTFactory), which the shipped source uses but does not hold; written from what the generated
// parser, the tree factories and the syntax nodes call.
using System;
using System.Collections;
using System.Text;
using antlr.collections;
using antlr.collections.impl;

namespace antlr.collections
{
	public interface AST : ICloneable
	{
		void addChild(AST c);
		AST FirstChild { get; }
		AST NextSibling { get; }
		AST getFirstChild();
		AST getNextSibling();
		string getText();
		int Type { get; set; }
		int getNumberOfChildren();
		void initialize(int t, string txt);
		void initialize(AST t);
		void initialize(IToken t);
		void setFirstChild(AST c);
		void setNextSibling(AST n);
		void setText(string text);
		int getLine();
		int getColumn();
		string ToStringList();
		string ToStringTree();
	}
}

namespace antlr
{
	[Serializable]
	public abstract class BaseAST : AST
	{
		protected internal BaseAST down;
		protected internal BaseAST right;

		private static bool verboseStringConversion = false;
		private static string[] tokenNames = null;

		public virtual void addChild(AST node)
		{
			if (node == null) return;
			BaseAST t = down;
			if (t != null)
			{
				while (t.right != null) t = t.right;
				t.right = (BaseAST) node;
			}
			else
			{
				down = (BaseAST) node;
			}
		}

		public virtual int getNumberOfChildren()
		{
			int n = 0;
			for (BaseAST t = down; t != null; t = t.right) n++;
			return n;
		}

		public AST FirstChild { get { return getFirstChild(); } }
		public AST NextSibling { get { return getNextSibling(); } }
		public virtual AST getFirstChild() { return down; }
		public virtual AST getNextSibling() { return right; }
		public virtual string getText() { return ""; }
		public virtual int Type { get { return 0; } set { } }
		public virtual int getLine() { return 0; }
		public virtual int getColumn() { return 0; }

		public abstract void initialize(int t, string txt);
		public abstract void initialize(AST t);
		public abstract void initialize(IToken t);

		public virtual void removeChildren() { down = null; }
		public virtual void setFirstChild(AST c) { down = (BaseAST) c; }
		public virtual void setNextSibling(AST n) { right = (BaseAST) n; }
		public virtual void setText(string text) { }

		public static void setVerboseStringConversion(bool verbose, string[] names)
		{
			verboseStringConversion = verbose;
			tokenNames = names;
		}

		public override string ToString()
		{
			var b = new StringBuilder();
			if (verboseStringConversion && tokenNames != null && Type >= 0 && Type < tokenNames.Length &&
			    string.Compare(getText(), tokenNames[Type], StringComparison.OrdinalIgnoreCase) != 0)
			{
				b.Append('[').Append(getText()).Append(",<").Append(tokenNames[Type]).Append(">]");
				return b.ToString();
			}
			return getText();
		}

		public virtual string ToStringList()
		{
			string ts = "";
			if (getFirstChild() != null) ts += " (";
			ts += " " + ToString();
			if (getFirstChild() != null) ts += ((BaseAST) getFirstChild()).ToStringList();
			if (getFirstChild() != null) ts += " )";
			if (getNextSibling() != null) ts += ((BaseAST) getNextSibling()).ToStringList();
			return ts;
		}

		public virtual string ToStringTree()
		{
			string ts = "";
			if (getFirstChild() != null) ts += " (";
			ts += " " + ToString();
			if (getFirstChild() != null) ts += ((BaseAST) getFirstChild()).ToStringList();
			if (getFirstChild() != null) ts += " )";
			return ts;
		}

		public virtual object Clone()
		{
			return MemberwiseClone();
		}
	}

	[Serializable]
	public class CommonAST : BaseAST
	{
		internal int ttype = Token.INVALID_TYPE;
		internal string text;

		public CommonAST() { }
		public CommonAST(IToken tok) { initialize(tok); }

		public override string getText() { return text; }
		public override int Type { get { return ttype; } set { ttype = value; } }

		public override void initialize(int t, string txt)
		{
			Type = t;
			setText(txt);
		}

		public override void initialize(AST t)
		{
			setText(t.getText());
			Type = t.Type;
		}

		public override void initialize(IToken tok)
		{
			setText(tok.getText());
			Type = tok.Type;
		}

		public override void setText(string text_) { text = text_; }
	}

	/// <summary>The root of the tree being built by a rule and the last child added to it.</summary>
	public struct ASTPair
	{
		public AST root;
		public AST child;

		public void advanceChildToEnd()
		{
			if (child != null)
			{
				while (child.getNextSibling() != null) child = child.getNextSibling();
			}
		}

		public ASTPair copy()
		{
			var tmp = new ASTPair();
			tmp.root = root;
			tmp.child = child;
			return tmp;
		}

		public override string ToString()
		{
			string r = root == null ? "null" : root.getText();
			string c = child == null ? "null" : child.getText();
			return "[" + r + "," + c + "]";
		}
	}

	public class ASTFactory
	{
		protected Type defaultASTNodeTypeObject_;

		public ASTFactory() : this(typeof (CommonAST)) { }

		public ASTFactory(string nodeTypeName) : this(System.Type.GetType(nodeTypeName, true)) { }

		public ASTFactory(Type nodeType)
		{
			defaultASTNodeTypeObject_ = nodeType ?? typeof (CommonAST);
		}

		/// <summary>The highest node type the parser builds, as the generated parser declares it.</summary>
		protected int maxNodeType_;

		public void setMaxNodeType(int NodeType)
		{
			maxNodeType_ = NodeType;
		}

		public void setASTNodeType(string t)
		{
			setASTNodeClass(System.Type.GetType(t, true));
		}

		public void setASTNodeClass(Type t)
		{
			defaultASTNodeTypeObject_ = t;
		}

		public virtual void addASTChild(ref ASTPair currentAST, AST child)
		{
			if (child != null)
			{
				if (currentAST.root == null)
				{
					currentAST.root = child;
				}
				else
				{
					if (currentAST.child == null)
						currentAST.root.setFirstChild(child);
					else
						currentAST.child.setNextSibling(child);
				}
				currentAST.child = child;
				currentAST.advanceChildToEnd();
			}
		}

		public virtual void makeASTRoot(ref ASTPair currentAST, AST root)
		{
			if (root != null)
			{
				root.addChild(currentAST.root);
				currentAST.child = currentAST.root;
				currentAST.advanceChildToEnd();
				currentAST.root = root;
			}
		}

		public virtual AST create()
		{
			return createFromType(defaultASTNodeTypeObject_);
		}

		public virtual AST create(int type)
		{
			AST t = create();
			t.initialize(type, "");
			return t;
		}

		public virtual AST create(int type, string txt)
		{
			AST t = create();
			t.initialize(type, txt);
			return t;
		}

		public virtual AST create(AST aNode)
		{
			if (aNode == null) return null;
			AST t = createFromType(aNode.GetType());
			t.initialize(aNode);
			return t;
		}

		public virtual AST create(IToken tok)
		{
			if (tok == null) return null;
			AST t = create();
			t.initialize(tok);
			return t;
		}

		public virtual AST dup(AST t)
		{
			if (t == null) return null;
			AST result = createFromType(t.GetType());
			result.initialize(t);
			return result;
		}

		public virtual AST dupList(AST t)
		{
			AST result = dupTree(t);
			AST nt = result;
			while (t != null)
			{
				t = t.getNextSibling();
				nt.setNextSibling(dupTree(t));
				nt = nt.getNextSibling();
			}
			return result;
		}

		public virtual AST dupTree(AST t)
		{
			AST result = dup(t);
			if (t != null) result.setFirstChild(dupList(t.getFirstChild()));
			return result;
		}

		public virtual AST make(params AST[] nodes)
		{
			if (nodes == null || nodes.Length == 0) return null;
			AST root = nodes[0];
			AST tail = null;
			if (root != null) root.setFirstChild(null);
			for (int i = 1; i < nodes.Length; i++)
			{
				if (nodes[i] == null) continue;
				if (root == null)
				{
					root = tail = nodes[i];
				}
				else if (tail == null)
				{
					root.setFirstChild(nodes[i]);
					tail = root.getFirstChild();
				}
				else
				{
					tail.setNextSibling(nodes[i]);
					tail = tail.getNextSibling();
				}
				while (tail.getNextSibling() != null) tail = tail.getNextSibling();
			}
			return root;
		}

		public virtual AST make(antlr.collections.impl.ASTArray nodes)
		{
			return make(nodes.array);
		}

		protected virtual AST createFromType(Type nodeType)
		{
			return (AST) Activator.CreateInstance(nodeType, true);
		}

		public virtual void error(string e)
		{
			Console.Error.WriteLine(e);
		}
	}
}

namespace antlr.collections.impl
{
	/// <summary>A set of token types held as bits in longs.</summary>
	public class BitSet : ICloneable
	{
		protected internal const int BITS = 64;
		protected internal const int NIBBLE = 4;
		protected internal const int LOG_BITS = 6;
		protected internal static readonly int MOD_MASK = BITS - 1;

		protected internal long[] dataBits;

		public BitSet() : this(BITS) { }

		public BitSet(long[] bits_)
		{
			dataBits = bits_;
		}

		public BitSet(ulong[] bits_)
		{
			dataBits = new long[bits_.Length];
			for (int i = 0; i < bits_.Length; i++) dataBits[i] = unchecked((long) bits_[i]);
		}

		public BitSet(int nbits)
		{
			dataBits = new long[((nbits - 1) >> LOG_BITS) + 1];
		}

		public virtual void add(int el)
		{
			int n = wordNumber(el);
			if (n >= dataBits.Length)
			{
				var grown = new long[Math.Max(dataBits.Length << 1, n + 1)];
				Array.Copy(dataBits, 0, grown, 0, dataBits.Length);
				dataBits = grown;
			}
			dataBits[n] |= bitMask(el);
		}

		public virtual bool member(int el)
		{
			if (el < 0) return false;
			int n = wordNumber(el);
			if (n >= dataBits.Length) return false;
			return (dataBits[n] & bitMask(el)) != 0;
		}

		public virtual int[] toArray()
		{
			var list = new ArrayList();
			for (int i = 0; i < (dataBits.Length << LOG_BITS); i++)
				if (member(i)) list.Add(i);
			return (int[]) list.ToArray(typeof (int));
		}

		public virtual object Clone()
		{
			return new BitSet((long[]) dataBits.Clone());
		}

		private static long bitMask(int bitNumber)
		{
			int bitPosition = bitNumber & MOD_MASK;
			return 1L << bitPosition;
		}

		private static int wordNumber(int bit)
		{
			return bit >> LOG_BITS;
		}
	}
}

namespace antlr
{
	/// <summary>
	/// The node array some parser fragments build under the name antlr.ASTArray: the same fixed
	/// array as antlr.collections.impl.ASTArray, whose add returns it again so calls chain.
	/// </summary>
	public class ASTArray : antlr.collections.impl.ASTArray
	{
		public ASTArray(int capacity) : base(capacity) { }

		public new ASTArray add(AST node)
		{
			base.add(node);
			return this;
		}
	}
}
