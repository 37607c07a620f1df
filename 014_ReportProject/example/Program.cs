using System;
using System.Data;
using System.IO;
using Allabex.Reports;
using ReportProject;

namespace ReportExample
{
	/// <summary>
	/// Calls the report library as the web site does for a pack report that unites two queries:
	/// the union settings carry the pack's values into the queries, the command lines for SQL
	/// Server are built, and under Windows the data is handed to ExportDBF for the dBase files and archives.
	/// The folder for temporary files is the first argument (default: the system temp folder).
	/// </summary>
	class Program
	{
		static int Main(string[] args)
		{
			// The pack report: a filter and the period and unit that go to its queries.
			ReportControls pack=new ReportControls(100,
				new ReportOtbor[]{new ReportOtbor(11,true,501)},
				new ReportCommonControl[]{
					new ReportCommonControl(21,"datebox","","01.04.2024"),
					new ReportCommonControl(22,"listbox","Рубли,Тысячи рублей","Тысячи рублей")});
			// The two queries of the pack, as last saved.
			ReportControls query1=new ReportControls(201,
				new ReportOtbor[]{new ReportOtbor(31,false,0)},
				new ReportCommonControl[]{
					new ReportCommonControl(41,"textbox","","Бюджет 'Север'"),
					new ReportCommonControl(42,"datebox","","null"),
					new ReportCommonControl(43,"checkbox","","вкл.")});
			ReportControls query2=new ReportControls(202,
				new ReportOtbor[0],
				new ReportCommonControl[]{
					new ReportCommonControl(51,"optiongroup","Год,Квартал,Месяц","Квартал"),
					new ReportCommonControl(52,"listbox","Рубли,Тысячи рублей","Рубли")});

			// The union settings as the site reads them: the links of the pack and their properties.
			DataSet dsUnion=new DataSet();
			DataTable links=dsUnion.Tables.Add("links");
			links.Columns.Add("obj_code",typeof(string));
			links.Columns.Add("link",typeof(int));
			links.Columns.Add("link_state",typeof(int));
			links.Columns.Add("orders",typeof(int));
			links.Columns.Add("link_n",typeof(int));
			links.Columns.Add("link_self",typeof(int));
			links.Rows.Add("SQUERY_LINK_SQUERY",1,201,0,DBNull.Value,DBNull.Value);
			links.Rows.Add("SQUERY_LINK_SQUERY",2,202,0,DBNull.Value,DBNull.Value);
			links.Rows.Add("SQUERY_LINK_NASTR",3,42,0,1,21);
			links.Rows.Add("SQUERY_LINK_NASTR",4,52,0,2,22);
			links.Rows.Add("SQUERY_LINK_OTBOR",5,31,0,1,11);
			DataTable props=dsUnion.Tables.Add("props");
			props.Columns.Add("link_up",typeof(int));
			props.Columns.Add("prop_code",typeof(string));
			props.Columns.Add("value",typeof(string));
			props.Rows.Add(1,"SQUERY_SHABLON_DIR","budget");
			props.Rows.Add(1,"SQUERY_SHABLON_FILE","budget.xlt");
			props.Rows.Add(2,"SQUERY_SHABLON_DIR","budget");
			props.Rows.Add(2,"SQUERY_SHABLON_ARCH","plan.zip");
			props.Rows.Add(2,"SQUERY_SHABLON_FILE","plan.xlt");
			props.Rows.Add(2,"SQUERY_SHABLON_EMAIL","plan@example.org");

			string[] lines=SqueryUnionOperations.GetStringsForSqueryUnion(pack,dsUnion,new ReportControls[]{query1,query2});
			Console.WriteLine("Команды запросов:\n"+lines[0]);
			Console.WriteLine("Настройки печати:\n"+lines[1]);
			Console.WriteLine("Шаблоны:\n"+lines[2]);
			Console.WriteLine("Запросы пакета:\n"+lines[3]);
			Console.WriteLine("Параметры пакета: "+ReportUtils.createParamString(pack));

			// The dBase files are written through the Visual FoxPro OLE DB provider and ODBC
			// drivers, which only Windows has.
			if(Environment.OSVersion.Platform!=PlatformID.Win32NT)
			{
				Console.WriteLine("Выгрузка в dBase (Visual FoxPro OLE DB, ODBC) выполняется только под Windows");
				return 0;
			}
			// The rows that SQL Server returns for the report go to dBase files and archives.
			DataSet data=new DataSet();
			DataTable t=data.Tables.Add("data");
			t.Columns.Add("name",typeof(string));
			t.Columns.Add("sum",typeof(decimal));
			t.Rows.Add("Север",1250.5m);
			string temp=args.Length>0?args[0]:Path.GetTempPath();
			if(!temp.EndsWith(Path.DirectorySeparatorChar.ToString())) temp+=Path.DirectorySeparatorChar;
			ExportDBF export=new ExportDBF("user","201","","","",data,"http://localhost","session1","","","","","",temp,temp,"temp",0,1);
			// The report's print settings (m_get_print_nastr), written as c_nastr.
			DataSet nastr=new DataSet();
			nastr.Tables.Add("nastr").Columns.Add("name",typeof(string));
			nastr.Tables[0].Rows.Add("budget");
			try
			{
				int rc=export.createReport("budget","repmaker_h","v_report",null,"zip",nastr);
				Console.WriteLine("Выгрузка: "+rc+", архивы в "+export.pathOut);
				return rc;
			}
			catch(Exception e)
			{
				Console.WriteLine("Выгрузка в dBase не выполнена: "+e.GetType().Name+": "+e.Message);
				return 1;
			}
		}
	}
}
