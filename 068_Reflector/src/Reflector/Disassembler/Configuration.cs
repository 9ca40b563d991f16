/*
 * Holds fourteen boolean switches, each a plain read/write property over its own backing field
 * that starts out true. No property validates, derives or links values, so a new instance has
 * every switch on and each one changes only when its own setter is called.
 */
namespace Reflector.Disassembler
{
	/// <summary>
	/// Each instance holds its own fields, so two Configuration objects can carry different switch
	/// values at the same time.
	/// </summary>
	class Configuration
	{
		#region CloneModuleList

		/// <summary>
		/// The five Clone switches are independent of each other; turning CloneModuleList off
		/// leaves CloneTypeList, CloneMemberList, CloneMethodBody and CloneDocumentation at their
		/// own values.
		/// </summary>
		public bool CloneModuleList
		{
			get 
			{ 
				return cloneModuleList; 
			}
			set
			{
				cloneModuleList = value;
			}
		}

		/// <summary>
		/// The field initializer supplies the default, and the getter returns the field as is, so
		/// reading before any set yields true.
		/// </summary>
		private bool cloneModuleList = true;

		#endregion

		#region CloneTypeList

		public bool CloneTypeList
		{
			get 
			{ 
				return cloneTypeList; 
			}
			set
			{
				cloneTypeList = value;
			}
		}

		private bool cloneTypeList = true;

		#endregion

		#region CloneMemberList

		public bool CloneMemberList
		{
			get 
			{ 
				return cloneMemberList; 
			}
			set
			{
				cloneMemberList = value;
			}
		}

		private bool cloneMemberList = true;

		#endregion

		#region CloneMethodBody

		public bool CloneMethodBody
		{
			get 
			{ 
				return cloneMethodBody; 
			}
			set
			{
				cloneMethodBody = value;
			}
		}

		private bool cloneMethodBody = true;

		#endregion

		#region CloneDocumentation

		public bool CloneDocumentation
		{
			get 
			{ 
				return cloneDocumentation; 
			}
			set
			{
				cloneDocumentation = value;
			}
		}

		private bool cloneDocumentation = true;

		#endregion

		#region Optimize

		/// <summary>
		/// Optimize is stored apart from the Optimize-prefixed switches below; setting it to false
		/// does not change them, so a reader that wants both must check both.
		/// </summary>
		public bool Optimize
		{
			get 
			{ 
				return optimize; 
			}
			set
			{
				optimize = value;
			}
		}

		private bool optimize = true;

		#endregion

		#region OptimizeNullableExpression

		public bool OptimizeNullableExpression
		{
			get
			{
				return optimizeNullableExpression;
			}
			set
			{
				optimizeNullableExpression = value;
			}
		}

		private bool optimizeNullableExpression = true;

		#endregion

		#region OptimizeObjectCreateInitializerExpression

		public bool OptimizeObjectCreateInitializerExpression
		{
			get
			{
				return optimizeObjectCreateInitializerExpression;
			}
			set
			{
				optimizeObjectCreateInitializerExpression = value;
			}
		}

		private bool optimizeObjectCreateInitializerExpression = true;

		#endregion

		#region OptimizeAnonymousMethodExpression

		public bool OptimizeAnonymousMethodExpression
		{
			get
			{
				return optimizeAnonymousMethodExpression;
			}
			set
			{
				optimizeAnonymousMethodExpression = value;
			}
		}

		private bool optimizeAnonymousMethodExpression = true;

		#endregion

		#region OptimizeLambdaExpression

		public bool OptimizeLambdaExpression
		{
			get
			{
				return optimizeLambdaExpression;
			}
			set
			{
				optimizeLambdaExpression = value;
			}
		}

		private bool optimizeLambdaExpression = true;

		#endregion

		#region OptimizeQueryExpression

		public bool OptimizeQueryExpression
		{
			get
			{
				return optimizeQueryExpression;
			}
			set
			{
				optimizeQueryExpression = value;
			}
		}

		private bool optimizeQueryExpression = true;

		#endregion

		#region OptimizeAutomaticPropertyDeclaration

		public bool OptimizeAutomaticPropertyDeclaration
		{
			get
			{
				return optimizeAutomaticPropertyDeclaration;
			}
			set
			{
				optimizeAutomaticPropertyDeclaration = value;
			}
		}

		private bool optimizeAutomaticPropertyDeclaration = true;

		#endregion

		#region OptimizeDynamic

		public bool OptimizeDynamic
		{
			get
			{
				return optimizeDynamic;
			}
			set
			{
				optimizeDynamic = value;
			}
		}

		private bool optimizeDynamic = true;

		#endregion

		#region OptimizeIterators

		public bool OptimizeIterators
		{
			get
			{
				return optimizeIterators;
			}
			set
			{
				optimizeIterators = value;
			}
		}

		/// <summary>
		/// Like every field above, this defaults to true until its setter assigns false.
		/// </summary>
		private bool optimizeIterators = true;

		#endregion
	}
}
