/*
 * Static helpers that open connections, build commands for OLE DB or SQL Server connections, run
 * data readers, and set the column names a resource binding maps. Both command builders choose the
 * command class from the runtime type of the connection and throw DataProviderException for any
 * other type or for null. ExecuteDataReader opens a closed connection itself and leaves closing it
 * to the returned reader.
 */
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;

namespace Infragistics.WebUI.Data
{
	/// <summary>
	/// Summary description for DBHelper.
	/// </summary>
	internal class DBHelper
	{
		#region open connection
		internal static IDbConnection OpenConnection(IDbConnection connection)
		{
			connection.Open();

			return connection;
		}
		#endregion open connection

		#region command helper
		internal static IDataReader ExecuteDataReader(IDbCommand command)
		{
			if (command.Connection.State != ConnectionState.Open)
			{
				command.Connection.Open();
			}
			// CloseConnection ties the connection to the reader, so closing the reader also closes
			// the connection; callers must close the reader.
			IDataReader reader = command.ExecuteReader(CommandBehavior.CloseConnection);
			return reader;
		}

		internal static IDbCommand CreateTextCommand(IDbConnection connection)
		{
			IDbCommand command = null;
			// A null connection fails both type checks and reaches the throw below.
			if (connection is OleDbConnection)
			{
				command = new OleDbCommand();
			}
			else if (connection is SqlConnection)
			{
				command = new SqlCommand();
			}
			if (command == null)
			{
				throw new DataProviderException(string.Format("Connection is of an unexpected Type: {0}", (connection == null ? "(null)" : connection.GetType().AssemblyQualifiedName)));
			}
			command.Connection = connection;
			command.CommandType = CommandType.Text;
			return command;
		}

		internal static IDbCommand CreateStoredProcedureCommand(IDbConnection connection, string storedProcName)
		{
			IDbCommand command = null;
			if (connection is OleDbConnection)
			{
				command = new OleDbCommand();
			}
			else if (connection is SqlConnection)
			{
				command = new SqlCommand();
			}
			if (command == null)
			{
				throw new DataProviderException(string.Format("Connection is of an unexpected Type: {0}", (connection == null ? "(null)" : connection.GetType().AssemblyQualifiedName)));
			}
			command.Connection = connection;
			command.CommandText=storedProcName;
			command.CommandType = CommandType.StoredProcedure;
			return command;
		}
		#endregion command helper

		#region resource helper
		internal static void SetDBResourceBinding(ResourceBinding resourceBinding)
		{
			// Resources are read from the columns Name, ID, EmailAddress and Description.
			resourceBinding.NameMember = "Name";
			resourceBinding.DataKeyMember = "ID";
			resourceBinding.EmailAddressMember = "EmailAddress";
			resourceBinding.DescriptionMember = "Description";
		}
		#endregion resource helper
	}
}
