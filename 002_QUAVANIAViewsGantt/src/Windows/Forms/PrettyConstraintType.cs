/*
 * Keeps one shared instance per ConstraintType and pairs it with a localized name. The name is
 * looked up once from GanttResourceManager and returned by both ToString and Name.
 */
using System;
using QUAVANIA.Views.Gantt.Data;

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
	/// <summary>
	/// Pairs a constraint type with its localized display name.
	/// </summary>
	internal class PrettyConstraintType
	{
		private string name;
		private ConstraintType type;

		public static PrettyConstraintType EndToEnd = new PrettyConstraintType( ConstraintType.EndToEnd );
		public static PrettyConstraintType EndToStart = new PrettyConstraintType( ConstraintType.EndToStart );
		public static PrettyConstraintType StartToEnd = new PrettyConstraintType( ConstraintType.StartToEnd );
		public static PrettyConstraintType StartToStart = new PrettyConstraintType( ConstraintType.StartToStart );
		/// <summary>
		/// The list order is StartToEnd, StartToStart, EndToStart, EndToEnd. The list must come
		/// after the four fields, because static initializers run in textual order and placing it
		/// earlier would fill it with nulls.
		/// </summary>
		public static PrettyConstraintType[] PrettyConstraintTypes = new PrettyConstraintType[]{ StartToEnd, StartToStart, EndToStart, EndToEnd };

		private PrettyConstraintType( ConstraintType type )
		{
			this.type = type;
			this.name = GetName( type );
		}

		/// <summary>
		/// Returns the shared instance rather than a new one, so instances can be compared by
		/// reference; any value other than the three named cases maps to StartToStart.
		/// </summary>
		public static PrettyConstraintType FromConstraintType( ConstraintType type )
		{
			switch ( type )
			{
				case ConstraintType.StartToEnd:
					return StartToEnd;
				case ConstraintType.EndToStart:
					return EndToStart;
				case ConstraintType.EndToEnd:
					return EndToEnd;
				default:
					return StartToStart;
			}
		}

		private static string GetName( QUAVANIA.Views.Gantt.Data.ConstraintType type )
		{
			switch ( type )
			{
				case ConstraintType.StartToEnd:
					return GanttResourceManager.GetString( "constraintTypeStartToEnd" );
				case ConstraintType.EndToStart:
					return GanttResourceManager.GetString( "constraintTypeEndToStart" );
				case ConstraintType.EndToEnd:
					return GanttResourceManager.GetString( "constraintTypeEndToEnd" );
				default:
					return GanttResourceManager.GetString( "constraintTypeStartToStart" );
			}
		}

		public override string ToString( )
		{
			return name;
		}

		public string Name
		{
			get { return name; }
		}

		public ConstraintType Type
		{
			get { return type; }
		}
	}
}
