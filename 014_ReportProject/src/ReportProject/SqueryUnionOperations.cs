/*
 * Turns a union of squeries into SQL text, returned as four CRLF-separated blocks: exec
 * m_exec_squery calls, exec m_get_print_nastr calls, #-joined template properties and link_state
 * values, with the last three aligned row by row. Each SQUERY_LINK_SQUERY row maps its link to a
 * link_state. ApplyUnion2Rc then copies the union's settings and otbor choices into the matching
 * member ReportControls, and only after that are the member parameter strings built, so they carry
 * the copied values.
 */
using System;
using System.Data;
using System.Collections;
using Allabex.Reports;

namespace ReportProject
{
	/// <summary>
	/// Summary description for SqueryUnionOperations.
	/// </summary>
	public class SqueryUnionOperations
	{
		private static string BuildParam(DataRow[] drrParam)
		{
			string str="";
			// Always yields one #-prefixed segment, empty when the property row is absent, so the
			// four segments stay in fixed positions.
			if(drrParam.Length>0) str="#"+drrParam[0]["value"].ToString().Trim();else str="#";
			return str;
		}
		
		public SqueryUnionOperations()
		{
		}

		public static string[] GetStringsForSqueryUnion(ReportControls rc,DataSet dsUnion,ReportControls[] rcArr)
		{
			Hashtable linkOwnSquery2Old=new Hashtable();			
			string[] ret=new string[4]{"","","",""};

			//процессим ссылки СКВЕРИ.
			DataRow[] drSquerys=dsUnion.Tables[0].Select("obj_code='SQUERY_LINK_SQUERY'");
			foreach(DataRow dr in drSquerys)
			{
				// Maps the squery link to its link_state, which ApplyUnion2Rc compares with
				// ReportControls.Link(); Hashtable.Add throws on a duplicate link.
				linkOwnSquery2Old.Add(dr["link"].ToString(),dr["link_state"].ToString());
				string temp="";
				DataRow[] drDir=dsUnion.Tables[1].Select(String.Format("link_up={0} and prop_code='SQUERY_SHABLON_DIR'",dr["link"]));
				temp+=BuildParam(drDir);

				DataRow[] drArch=dsUnion.Tables[1].Select(String.Format("link_up={0} and prop_code='SQUERY_SHABLON_ARCH'",dr["link"]));
				temp+=BuildParam(drArch);

				DataRow[] drFile=dsUnion.Tables[1].Select(String.Format("link_up={0} and prop_code='SQUERY_SHABLON_FILE'",dr["link"]));
				temp+=BuildParam(drFile);

				DataRow[] drEmail=dsUnion.Tables[1].Select(String.Format("link_up={0} and prop_code='SQUERY_SHABLON_EMAIL'",dr["link"]));
				temp+=BuildParam(drEmail);

				// Each squery row adds one line of the form #dir#arch#file#email.
				ret[2]+=temp+"\r\n";
				ret[3]+=dr["link_state"].ToString().Trim()+"\r\n";
				ret[1]+=String.Format("exec m_get_print_nastr @nVar={0},@nLinkPack={1},@nMode=1\r\n",dr["link_state"].ToString(),rc.Link());
			}

			// Only rows with orders=0 are copied. The returned array is the same one passed in,
			// and its controls are changed in place.
			rcArr=ApplyUnion2Rc(rc,rcArr,//Primary container 
				dsUnion.Tables[0].Select("orders=0 and obj_code='SQUERY_LINK_NASTR'"),
				dsUnion.Tables[0].Select("orders=0 and obj_code='SQUERY_LINK_OTBOR'"),
				linkOwnSquery2Old);

			string[] param=new string[rcArr.Length];
			int j=0;
			foreach(ReportControls rc4param in rcArr)
			{
				string otborParams=ReportUtils.createParamString(rc4param);
				param[j]=String.Format("exec m_exec_squery {0},{1}",rc4param.Link(),otborParams);
				j++;
			}
			string allparam="";
			foreach(string prm in param)
			{
				allparam=allparam+prm+"\r\n";
			}
			ret[0]=allparam;
			
			return ret;
		}
		private static ReportControls[] ApplyUnion2Rc(ReportControls rcUnion,ReportControls[] rcArr,DataRow[] drNastrs,DataRow[] drOtbors,Hashtable link2Squery)
		{
			foreach(DataRow drNastr in drNastrs)
			{
				foreach(ReportControls rc in rcArr)
				{
					// An unmapped link_n gives null from the Hashtable, and Convert.ToInt32(null)
					// is 0, so it then matches only a member whose Link is 0.
					if(rc.Link()==Convert.ToInt32(link2Squery[drNastr["link_n"].ToString()]))
					{
						foreach(ReportCommonControl rcc2 in rc.CommonControls())
						{
							if(rcc2.Link()==Convert.ToInt32(drNastr["link_state"]))
							{
								foreach(ReportCommonControl rcc1 in rcUnion.CommonControls())
								{
									if(rcc1.Link()==Convert.ToInt32(drNastr["link_self"]))
									{
										// If several union controls share link_self, the last one
										// wins.
										rcc2.Value=rcc1.Value;
									}
								}
							}
						}
					}
				}
			}

			foreach(DataRow drOtbor in drOtbors)
			{
				foreach(ReportControls rc in rcArr)
				{
					if(rc.Link()==Convert.ToInt32(link2Squery[drOtbor["link_n"].ToString()]))
					{
						foreach(ReportOtbor ro2 in rc.Otbors())
						{
							if(ro2.Link()==Convert.ToInt32(drOtbor["link_state"]))
							{
								foreach(ReportOtbor ro1 in rcUnion.Otbors())
								{
									if(ro1.Link()==Convert.ToInt32(drOtbor["link_self"]))
									{
										// Both fields are copied so the member's param string
										// encodes the union's choice.
										ro2.Check=ro1.Check;
										ro2.SelectedUserSquery=ro1.SelectedUserSquery;
									}
								}
							}
						}
					}
				}
			}
			
			return rcArr;
		}
	}
}
