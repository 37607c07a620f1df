using System;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;

namespace Infragistics.WebUI.Data
{
	/// <summary>
	/// Holds a description of a database provider that the ParameterEntry objects need in order to properly initialize
	/// and build a parameter.
	/// </summary>
	public class DataParameterSurrogate : IDbDataParameter, IDataParameter, IConvertible
	{
		#region Member Variables
		/// <summary>
		/// Holds every parameter setting independently of any driver, so one description can become
		/// either an OleDbParameter or a SqlParameter through IConvertible.ToType.
		/// </summary>
		private string name;
		private DbType type;
		private ParameterDirection dir;
		private int sizeBytes;
		/// <summary>
		/// Only set through SetAllowNulls; it is not carried over to the converted parameter.
		/// </summary>
		private bool nullsAllowed;
		private string srcCol;
		private DataRowVersion version;
		private object currentValue;
		private byte prec;
		private byte scale;
		/// <summary>
		/// These flags record an explicit assignment, so a deliberate 0 can be told apart from
		/// never set and only explicit values reach the driver parameter.
		/// </summary>
		private bool precSpecified, scaleSpecified;
		/// <summary>
		/// Handlers can block a rename by throwing; see OnParameterNameChanged.
		/// </summary>
		private PropertyChangedEventHandler m_ParameterNameChanged;

		#endregion Member Variables

		#region Events
		/// <summary>
		/// When the ParameterName has/must changed.
		/// </summary>
		public event PropertyChangedEventHandler ParameterNameChanged
		{
			add
			{ 
				m_ParameterNameChanged += value; 
			}
			remove
			{ 
				m_ParameterNameChanged -= value; 
			}
		}
		#endregion EVENTS

		#region Constructors
		/// <summary>
		/// ctor
		/// </summary>
		/// <param name="parameterName">string.</param>
		public DataParameterSurrogate( string parameterName ) : this( parameterName, DbType.String, ParameterDirection.Input, 0 )
		{
		}

		/// <summary>
		/// ctor 2
		/// </summary>
		/// <param name="parameterName">string.</param>
		/// <param name="parameterType">DbType.</param>
		public DataParameterSurrogate( string parameterName, DbType parameterType ) : this( parameterName, parameterType, ParameterDirection.Input, 0 )
		{
		}

		/// <summary>
		/// ctor 3
		/// </summary>
		/// <param name="parameterName">string.</param>
		/// <param name="parameterType">DbType.</param>
		/// <param name="parameterDir">ParameterDirection.</param>
		public DataParameterSurrogate( string parameterName, DbType parameterType, ParameterDirection parameterDir ) : this( parameterName, parameterType, parameterDir, 0 )
		{
		}

		/// <summary>
		/// ctor 4
		/// </summary>
		/// <param name="parameterName">string</param>
		/// <param name="parameterType">DbType</param>
		/// <param name="parameterDir">ParameterDirection</param>
		/// <param name="columnSizeInBytes">int.</param>
		public DataParameterSurrogate( string parameterName, DbType parameterType, ParameterDirection parameterDir, int columnSizeInBytes )
		{
			// Null and empty names are both rejected, and both throw ArgumentNullException.
			if ( parameterName == null || parameterName.Length == 0 )
				throw new ArgumentNullException( SR.GetString("LE_WebScheduleDbProvider_NonEmptyStringArgRequired"), "parameterName" );

			this.name = parameterName;
			this.type = parameterType;
			this.dir = parameterDir;
			this.sizeBytes = columnSizeInBytes;
			// Empty source column by default, so the parameter is not tied to any DataTable column
			// until one is assigned.
			this.srcCol = "";
			this.version = DataRowVersion.Current;
			this.currentValue = null;
			this.prec = 0;
			this.scale = 0;
		}
		#endregion CTORS

		#region Properties
		#region members of the IDbDataParameter interface
		/// <summary>
		/// Gets or sets the DbType of the parameter. Overrides the base implementation. this based on the passed DbType
		/// ctor parameter.
		/// </summary>
		public DbType DbType
		{
			get 
			{
				return this.type;
			}
			set 
			{
				this.type = value;
			}
		}

		/// <summary>
		/// Gets or sets the direction of the parameter. Overrides the base implementation.
		/// </summary>
		public ParameterDirection Direction
		{
			get 
			{
				return this.dir; 
			}
			set 
			{
				this.dir = value; 
			}
		}

		/// <summary>
		/// Gets a value indicating whether null values are accepted.
		/// </summary>
		public bool IsNullable
		{
			get 
			{
				return this.nullsAllowed; 
			}
		}

		/// <summary>
		/// Gets or sets the name of the IDataParameter. Overrides the base implementation.
		/// </summary>
		public string ParameterName
		{
			get 
			{
				return this.name; 
			}
			set 
			{
				// An unchanged name raises no event. The setter does not check for null or empty,
				// unlike the constructor.
				if ( value != this.name )
				{
					// The new name travels in PropertyName so handlers can inspect it before it is
					// applied.
					PropertyChangedEventArgs args = new PropertyChangedEventArgs( value );
					// The name is kept unchanged if any handler throws.
					if ( this.OnParameterNameChanged( args ) )
						this.name = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the value of the parameter. Overrides the base implementation. this will be bounded to the 
		/// named column of the bound table.
		/// </summary>
		public object Value
		{
			get 
			{
				return this.currentValue; 
			}
			set 
			{
				this.currentValue = value; 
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
				return this.srcCol; 
			}
			set 
			{
				this.srcCol = value; 
			}
		}

		/// <summary>
		/// Gets or sets the System.Data.DataRowVersion to use when loading System.Data.IDataParameter.Value.
		/// </summary>
		public DataRowVersion SourceVersion
		{
			get 
			{
				return this.version; 
			}
			set 
			{
				this.version=value; 
			}
		}
        
		/// <summary>
		/// Gets or sets the maximum number of digits used to represent the Value property.
		/// </summary>
		public byte Precision
		{
			get 
			{
				return this.prec; 
			}
			// Also marks precision as specified, so it is copied to the converted parameter even
			// when set to 0.
			set 
			{
				this.precSpecified = true; 
				this.prec = value; 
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
				return this.scale; 
			}
			// Also marks scale as specified, so it is copied even when set to 0.
			set 
			{
				this.scaleSpecified=true; 
				this.scale = value; 
			}
		}

		/// <summary>
		/// Gets or sets the maximum size, in bytes, of the data within the column.
		/// </summary>
		public int Size
		{
			get 
			{
				return sizeBytes; 
			}
			set 
			{
				this.sizeBytes=value; 
			}
		}
		#endregion members of the IDataParameter interface
		#endregion PROPS

		#region Methods
		/// <summary>
		/// Method for raising the <see cref="ParameterNameChanged"/> event.
		/// </summary>
		/// <param name="args">PropertyChangedEventArgs that contains information about the event to be raised.</param>
		protected virtual bool OnParameterNameChanged( PropertyChangedEventArgs args )
		{
			//Call the callbacks
			bool result = true;
			// With no subscribers the rename always succeeds.
			if(this.m_ParameterNameChanged!=null)
			{
				try
				{
					// An exception from a handler is swallowed and turned into a veto; handlers
					// after the throwing one are not called.
					this.m_ParameterNameChanged( this, args );
				}
					//To be safe,  catch any errors
				catch(System.Exception)
				{
					//Ignore the error
					result = false;
				}
			}
			return result;
		}

		/// <summary>
		/// Changes the null allowance state.
		/// </summary>
		/// <param name="allowNullsState">true if null values are allowed.</param>
		protected internal void SetAllowNulls( bool allowNullsState )
		{
			this.nullsAllowed = allowNullsState;
		}

		/// <summary>
		/// Initializes the additional properties.
		/// </summary>
		/// <param name="param">The parameter for which to initialize the additional properties</param>
		protected virtual IDataParameter InitializeAdditionalProperties( IDbDataParameter param )
		{
			// in DbDataParameter, only DbType, ParameterName, Value, IsNullable and Size can be set via the ctor.
			param.Direction = this.dir;

			// Left unset when never assigned, so the driver keeps its own default scale.
			if (this.scaleSpecified)
				param.Scale = this.scale;

			if (this.precSpecified)
				param.Precision = this.prec;
			
			// Always copied, so an unassigned surrogate gives the driver parameter an empty source
			// column.
			param.SourceColumn = this.srcCol;
			param.SourceVersion = this.version;
		
			return param;
		}
		#endregion METHODS

		#region Private methods

		#region ToOleDbType
		/// <summary>
		/// Relies on the DbType enum values being 0..23 in declaration order; each table entry must
		/// stay at the index of its DbType. A value outside that range throws
		/// IndexOutOfRangeException.
		/// </summary>
		private OleDbType ToOleDbType(DbType type)
		{
			return db_to_oleDb[(int)type];
		} 

		/// <summary>
		/// The 24 entries follow DbType order; inserting or reordering one shifts every mapping
		/// after it.
		/// </summary>
		private static readonly OleDbType[] db_to_oleDb = new OleDbType[] {
			OleDbType.VarChar,		// ANSISTRING
			OleDbType.VarBinary,	// BINARY
			OleDbType.UnsignedTinyInt,	// BYTE
			OleDbType.Boolean,		// BOOLEAN
			OleDbType.Currency,		// CURRENCY
			OleDbType.DBDate,		// DATE
			OleDbType.DBTimeStamp,	// DATETIME
			OleDbType.Decimal,		// DECIMAL
			OleDbType.Double,		// DOUBLE
			OleDbType.Guid,			// GUID
			OleDbType.SmallInt,		// INT16
			OleDbType.Integer,		// INT32
			OleDbType.BigInt,		// INT64
			OleDbType.Variant,		// OBJECT
			OleDbType.TinyInt,		// SBYTE
			OleDbType.Single,		// SINGLE
			OleDbType.VarWChar,		// STRING		
			OleDbType.DBTime,		// TIME
			OleDbType.UnsignedSmallInt,	// UINT16
			OleDbType.UnsignedInt,		// UINT32
			OleDbType.UnsignedBigInt,	// UINT64
			OleDbType.VarNumeric,		// VARNUMERIC
			OleDbType.Char,			// ANSISTRINGFIXEDLENGTH
			OleDbType.WChar			// STRINGFIXEDLENGTH
		};
		#endregion ToOleDbType

		#region ToSqlDbType
		/// <summary>
		/// Uses the same index-by-enum-value rule as ToOleDbType. VarNumeric is rejected before
		/// lookup even though the table has an entry at that index.
		/// </summary>
		private SqlDbType ToSqlDbType(DbType type)
		{
			if(type == DbType.VarNumeric)
			{
				// The message is a resource key passed as literal text, not a looked-up string.
				throw new NotSupportedException("LE_DataParameterSurrogate_CannotMapVarNumeric");
			}
			return db_to_sqlDb[(int)type];
		} 

		/// <summary>
		/// Unsigned types are widened to the next larger signed SQL type, for example UInt16 to Int
		/// and UInt32 to BigInt. UInt64 also maps to BigInt, so values above Int64.MaxValue do not
		/// fit.
		/// </summary>
		private static readonly SqlDbType[] db_to_sqlDb = new SqlDbType[] {
			SqlDbType.VarChar,	// ANSISTRING
			SqlDbType.VarBinary,	// BINARY
			SqlDbType.SmallInt,	// BYTE
			SqlDbType.Bit,		// BOOLEAN
			SqlDbType.Money,	// CURRENCY
			SqlDbType.DateTime, // DATE
			SqlDbType.DateTime, // DATETIME
			SqlDbType.Decimal,	// DECIMAL
			SqlDbType.Float,	// DOUBLE
			SqlDbType.UniqueIdentifier,	// GUID
			SqlDbType.SmallInt,	// INT16
			SqlDbType.Int,		// INT32
			SqlDbType.BigInt,	// INT64
			SqlDbType.Variant,	// OBJECT
			SqlDbType.TinyInt,	// SBYTE
			SqlDbType.Real,	// SINGLE
			SqlDbType.NVarChar,	// STRING		
			SqlDbType.DateTime, // TIME
			SqlDbType.Int,		// UINT16
			SqlDbType.BigInt,	// UINT32
			SqlDbType.BigInt,	// UINT64
			SqlDbType.BigInt,	// VARNUMERIC
			SqlDbType.Char,		// ANSISTRINGFIXEDLENGTH
			SqlDbType.NChar		// STRINGFIXEDLENGTH
		};
		#endregion ToSqlDbType

		#endregion Private members

		#region System.IConvertible members
		TypeCode IConvertible.GetTypeCode()
		{
			// Reports Object so that Convert.ChangeType goes through ToType instead of a primitive
			// conversion.
			return TypeCode.Object;
		}

		/// <summary>
		/// converts the data parameter to the speciefied type (IF A CASE ELSE IS IMPLEMENTED) otherwise, an InvalidCast exception
		/// is thrown. Which explains why all the others thingies throw an exception.
		/// </summary>
		/// <param name="conversionType">the prefered CLR type that the IDataParameter should be converted to</param>
		/// <param name="provider">should be null</param>
		/// <returns>one of the two converted types.</returns>
		object IConvertible.ToType(Type conversionType, IFormatProvider provider)
		{
			object result = null;
			// Only the exact parameter types match; subclasses and other providers fall through to
			// InvalidCastException.
			if(conversionType == typeof (System.Data.OleDb.OleDbParameter))
			{
				// Name, type and size go into the constructor; the remaining settings are copied
				// by InitializeAdditionalProperties. Value and IsNullable are not copied.
				OleDbParameter oleDbParm = new OleDbParameter(this.name, ToOleDbType(this.type), this.sizeBytes);

				result = InitializeAdditionalProperties(oleDbParm);
			} 
			else if(conversionType == typeof (System.Data.SqlClient.SqlParameter))
			{
				SqlParameter sqlParam = new SqlParameter(this.name, ToSqlDbType(this.type), this.sizeBytes);

				result = InitializeAdditionalProperties(sqlParam);

			}
			else
			{
				throw new InvalidCastException();
			}

			return result;
		}

		bool IConvertible.ToBoolean(IFormatProvider provider)
		{
			throw new InvalidCastException();    
		}

		byte IConvertible.ToByte(IFormatProvider provider)
		{
			throw new InvalidCastException();
		}

		char IConvertible.ToChar(IFormatProvider provider)
		{
			throw new InvalidCastException();    
		}

		DateTime IConvertible.ToDateTime(IFormatProvider provider)
		{
			throw new InvalidCastException();    
		}

		decimal IConvertible.ToDecimal(IFormatProvider provider)
		{
			throw new InvalidCastException();    
		}

		double IConvertible.ToDouble(IFormatProvider provider)
		{
			throw new InvalidCastException();
		}

		short IConvertible.ToInt16(IFormatProvider provider)
		{
			throw new InvalidCastException();    
		}
		int IConvertible.ToInt32(IFormatProvider provider)
		{
			throw new InvalidCastException();    
		}

		long IConvertible.ToInt64(IFormatProvider provider)
		{
			throw new InvalidCastException();    
		}

		sbyte IConvertible.ToSByte(IFormatProvider provider)
		{
			throw new InvalidCastException();    
		}

		float IConvertible.ToSingle(IFormatProvider provider)
		{
			throw new InvalidCastException();    
		}

		/// <summary>
		/// The only primitive conversion that works, so ToString on this surrogate yields the
		/// parameter name.
		/// </summary>
		string IConvertible.ToString(IFormatProvider provider)
		{
			return this.name; 
		}

		ushort IConvertible.ToUInt16(IFormatProvider provider)
		{
			throw new InvalidCastException();    
		}

		uint IConvertible.ToUInt32(IFormatProvider provider)
		{
			throw new InvalidCastException();    
		}

		ulong IConvertible.ToUInt64(IFormatProvider provider)
		{
			throw new InvalidCastException();    
		}
		#endregion System.IConvertible members

	}
}
