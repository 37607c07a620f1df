using System;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;

using Infragistics.WebUI.Data;

namespace Infragistics.WebUI.Data
{
	/// <summary>
	/// Decorator for the <see cref="IDataParameter"/> interface that supports enabling special rules
	/// for the data during initialization.
	/// </summary>
	internal class DataParameterSpecialRuleAdapter: IDbDataParameter
	{
		/// <summary>
		/// Selects how Value assignments are rewritten before they reach the wrapped parameter.
		/// </summary>
		private OperationContext.ParameterEntry.SpecialRule specialRule;
		private IDbDataParameter impl;

		#region Properties
			internal OperationContext.ParameterEntry.SpecialRule  SpecialRule
			{
				get
				{
					return specialRule; 
				}
			}

			#region members of the IDbDataParameter interface

			/// <summary>
			/// Gets or sets the DbType of the parameter. Overrides the base implementation. this based on the passed DbType
			/// ctor parameter.
			/// </summary>
			public DbType DbType
			{
				get 
				{
					return this.impl.DbType;
				}
				set 
				{
					this.impl.DbType = value;
				}
			}

			/// <summary>
			/// Gets or sets the direction of the parameter. Overrides the base implementation.
			/// </summary>
			public ParameterDirection Direction
			{
				get 
				{
					return this.impl.Direction; 
				}
				set 
				{
					this.impl.Direction = value; 
				}
			}

			/// <summary>
			/// Gets a value indicating whether null values are accepted.
			/// </summary>
			public bool IsNullable
			{
				get 
				{
					return this.impl.IsNullable; 
				}
			}

			/// <summary>
			/// Gets or sets the name of the IDataParameter. Overrides the base implementation.
			/// </summary>
			public string ParameterName
			{
				get 
				{
					return this.impl.ParameterName; 
				}
				set 
				{
					this.impl.ParameterName = value;
				}
			}

			/// <summary>
			/// Gets or sets the value of the parameter. Overrides the base implementation. this will be bouned to the 
			/// named column of the bound table.
			/// </summary>
			public object Value
			{
				get 
				{
					return this.impl.Value; 
				}
				set 
				{
					// Only a CLR null is replaced; DBNull.Value passes through unchanged.
					if (this.specialRule == OperationContext.ParameterEntry.SpecialRule.TreatNullAsMaxDate && value == null)
					{
						// Stands in for an open-ended date, such as a recurrence with no end, as
						// 9999-12-31 23:59:59, which most date columns can store.
						this.impl.Value = new DateTime(9999, 12, 31, 23, 59, 59);
					}
					else
					{
						this.impl.Value = value;
					}
				}
			}
			#endregion members of the IDbDataParameter interface

			#region members of the IDataParameter interface

			/// <summary>
			/// Gets or sets the name of the source column that is mapped to the 
			/// System.Data.IDataParameter and used for loading or returning the System.Data.IDataParameter.Value
			/// </summary>
			public string SourceColumn
			{
				get 
				{
					return this.impl.SourceColumn; 
				}
				set 
				{
					this.impl.SourceColumn = value; 
				}
			}

			/// <summary>
			/// Gets or sets the System.Data.DataRowVersion to use when loading System.Data.IDataParameter.Value.
			/// </summary>
			public DataRowVersion SourceVersion
			{
				get 
				{
					return this.impl.SourceVersion; 
				}
				set 
				{
					this.impl.SourceVersion=value; 
				}
			}
        
			/// <summary>
			/// Gets or sets the maximum number of digits used to represent the Value property.
			/// </summary>
			public byte Precision
			{
				get 
				{
					return this.impl.Precision; 
				}
				set 
				{
					this.impl.Precision = value; 
				}
			}

			/// <summary>
			/// Gets or sets the number of decimal places to which System.Data.IDataParameter.Value
			/// is resolved.
			/// </summary>
			public byte Scale
			{
				get 
				{
					return this.impl.Scale; 
				}
				set 
				{
					this.impl.Scale = value; 
				}
			}

			/// <summary>
			/// Gets or sets the maximum size, in bytes, of the data within the column.
			/// </summary>
			public int Size
			{
				get 
				{
					return this.impl.Size; 
				}
				set 
				{
					this.impl.Size=value; 
				}
			}
			#endregion members of the IDataParameter interface

		#endregion PROPS

		/// <summary>
		/// Neither argument is checked; a null innerImpl fails on the first member access.
		/// </summary>
		public DataParameterSpecialRuleAdapter(IDbDataParameter innerImpl, OperationContext.ParameterEntry.SpecialRule specialRule)
		{
			this.impl = innerImpl;
			this.specialRule = specialRule;
		}
	}

}
