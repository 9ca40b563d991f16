/*
 * Models a lambda with a parameter list and a body expression, plus the method declaration it was
 * captured from and an IL offset. Parameters are created empty on first read. The offset starts at
 * -1, and IlOffset and StartIlOffset read the same field, so setting IlOffset also changes
 * StartIlOffset.
 */
using System;
using System.Globalization;
using System.IO;

namespace Reflector.CodeModel.Memory
{
    public class LambdaExpression : ILambdaExpression
    {
		#region Properties
		/// <summary>
		/// -1 is the value for a lambda whose offset was never set.
		/// </summary>
		private int m_Offset = -1;
		
		private IMethodDeclaration m_CapturedMethodDeclaration ;

		public IMethodDeclaration CapturedMethodDeclaration
		{
			set
			{ 
				m_CapturedMethodDeclaration = value;
			}
			get
			{
				return m_CapturedMethodDeclaration;
			}
		}
		private IVariableDeclarationCollection parameters;
		private IExpression body;

		public IVariableDeclarationCollection Parameters
		{
			get
			{
				if ( parameters == null )
					parameters = new VariableDeclarationCollection( );
				return parameters;
			}
		}
		public int IlOffset
		{
			get
			{
				return m_Offset;
			}
			set
			{
				m_Offset = value;
			}
		}
		public int StartIlOffset
		{ 
			get
			{
				return m_Offset;
			}
		}

		public IExpression Body
		{
			get { return body; }
			set { body = value; }
		}


		#endregion
		#region Overrides
		/// <summary>
		/// Compares the parameter lists, in order, and the Body. CapturedMethodDeclaration is not
		/// compared; hashing uses Body.
		/// </summary>
		public override bool Equals( object obj )
		{
			if( this == obj )
				return true;

			ILambdaExpression that = obj as ILambdaExpression;
			if( that != null )
			{
				// args to the lambda
				if (Parameters.Count != that.Parameters.Count)
					return false;

				// Parameters are compared pairwise by position, so the same declarations in a
				// different order do not match. The count check above keeps the index in range for
				// both lists.
				for( int i = 0 ; i < Parameters.Count ; i++ )
				{
					IVariableDeclaration thisArg = Parameters[ i ];
					IVariableDeclaration thatArg = that.Parameters[ i ];

					if( !thisArg.Equals( thatArg ) )
						return false;
				}
				// object.Equals lets two null bodies count as equal.
				return object.Equals( Body, that.Body );
			}
			else
				return false;
		}

		public override int GetHashCode( )
		{
			return this.Body.GetHashCode( );
		}

		/// <summary>
		/// Parameters are separated by a comma and a space, so two parameters print in the form
		/// (p0, p1) =&gt; body.
		/// </summary>
		public override string ToString( )
		{
			string value;
			using( StringWriter writer = new StringWriter( CultureInfo.InvariantCulture ) )
			{
				writer.Write( "(" );
				for (int i = 0 ; i < Parameters.Count ; i++)
				{
					if (i != 0)
						writer.Write(", ");

					writer.Write( Parameters[ i ].ToString( ) );
				}
				writer.Write( ") => ");
				writer.Write( Body.ToString( ) );

				value = writer.ToString( );
			}
			return value;
		}
		#endregion

    }
}
