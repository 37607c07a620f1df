/*
 * Encodes a ReportControls set as one quoted argument for exec m_exec_squery. The one-argument
 * overload flattens the otbors into a comma list and passes it to the three-argument overload,
 * which encodes each common control by type in order and then appends the otbor and tree lists.
 */
using System;
using Allabex.Reports;

namespace ReportProject
{
	/// <summary>
	/// Summary description for ReportUtils.
	/// </summary>
	public class ReportUtils
	{
		public static string createParamString(ReportControls rcTmp)
		{
			string[] paramTmp=new string[rcTmp.Otbors().Length];
			int j=0;
			foreach(ReportOtbor ro in rcTmp.Otbors()) 
			{
				// An unchecked otbor still takes its slot as 0, so positions stay fixed; with no
				// otbors the list is empty.
				paramTmp[j++]=ro.Check?ro.SelectedUserSquery.ToString():"0";
			}
			string paramForSql=String.Empty;
			foreach(string str in paramTmp)
			{
				paramForSql+=str+",";
			}
			paramForSql=paramForSql.TrimEnd(',');
			return createParamString(paramForSql,String.Empty,rcTmp);
		}
				
		public static string createParamString(string otbors,string tree1,ReportControls rc)
		{
			string param="'";
			foreach (ReportCommonControl rcc in rc.CommonControls()) 
			{
				switch(rcc.ControlType().ToLower())
				{
					case "textbox":
						param+="''"+escapeNestedLiteral(rcc.Value)+"'',";
						break;
					case "editbox":
						param+="''"+escapeNestedLiteral(rcc.Value)+"'',";
						break;
					case "datebox":
						if(rcc.Value.ToLower()=="null") {param+="Null,";break;}
						param+="''"+escapeNestedLiteral(convDate(rcc.Value))+"'',";
						break;
					case "optiongroup":
						string[] optiongroup=rcc.Source().Split(',');
						int k1=1;
						int val1=0;
						foreach(string optiongroup1 in optiongroup)
						{
							// Encodes the 1-based position of the value in the comma list, or 0 if
							// it is absent; a later duplicate item wins.
							if (optiongroup1==rcc.Value) val1=k1;
							k1++;
						}

						param+=val1+",";
						break;
					case "listbox":
						string[] listbox=rcc.Source().Split(',');
						int k2=1;
						// Unlike optiongroup, an unmatched list or combo value falls back to 1.
						int val2=1;
						foreach(string listbox1 in listbox)
						{
							if (listbox1==rcc.Value) val2=k2;
							k2++;
						}
						param+=val2+",";
						break;
					case "combobox":
						string[] combobox=rcc.Source().Split(',');
						int k3=1;
						int val3=1;
						foreach(string combobox1 in combobox)
						{
							if (combobox1==rcc.Value) val3=k3;
							k3++;
						}
						param+=val3+",";
						break;
					case "checkbox":
						param+= rcc.Value.ToLower()=="вкл."?"1,":"0,";
						break;
					default:
						param=param+escapeNestedLiteral(rcc.Value)+",";
						break;
				}
			}
			
			param=param.TrimEnd(',');
			if(otbors!="") 
			{
				if(param!="'") param=param+","+otbors; else param+=otbors;
			}
			if(tree1!="") 
			{
				if(param!="'") param=param+","+tree1; else param+=tree1;
			}
			param+="'";
			// For a single textbox holding ab and otbors 5,0, the result is
			// '''ab'',5,0','','','5,0',''.
			param+=String.Format(",'','','{0}','{1}'",otbors,tree1);

			return param;
		}		
		
		private static string escapeNestedLiteral(string value)
		{
			if(value==null) return null;
			// Each quote becomes four because the value is a literal nested in the outer literal,
			// so it is doubled once for each level.
			return value.Replace("'","''''");
		}

		private static string convDate(string date)
		{
			if(date.ToLower()=="null") return null;
			
			string newDate="";
			string tmp=date;
			int pos1=tmp.IndexOf(".");
			tmp=tmp.Substring(pos1+1);
			int pos2=tmp.IndexOf(".");
			tmp=tmp.Substring(pos2+1);
			// Reorders dd.mm.yyyy to yyyymmdd; pos2 is measured within tmp, so it also serves as
			// the month length, and both dots must be present.
			newDate=tmp+date.Substring(pos1+1,pos2)+date.Substring(0,pos1);
			
			return newDate;
		}
	}
}
