/*
 * Exports report data from ADO.NET DataSets into FoxPro/dBase .dbf tables in a per-session folder.
 * It then writes an ini file for the Excel template and packs the template, macro modules,
 * repmaker workbook and dbf files into zip or arj archives. The constructor fixes the session
 * folders, a random v_report name and the ODBC connection string. createReport clears old files,
 * exports the main tables with a "c_" prefix and the settings as c_nastr, reads c_nastr back,
 * optionally adds extra structure tables, writes the ini and packs. Each table gets a create
 * statement built from its column types and is filled by the save method that exportMethod
 * selects, after which header byte 29 is set to 0xC9 by copying the file to a "tmp" twin and
 * moving it back.
 */
using System;
using System.Collections;
using System.IO;

using WebBudget;
using ReportProject;
using System.Data;
using System.Data.SqlClient;

using System.Diagnostics;
using System.Text;
using System.Data.OleDb;
using System.Data.Odbc;




namespace Allabex.Reports
{
    /// <summary>
    /// One instance serves one report. createReport rewrites its fields (templName, templName1,
    /// lcAddModule, repmakerName), and exportDataDbf renames the tables of the constructor's data
    /// set in place. A second createReport call on the same instance would therefore look for and
    /// export tables named "c_c_..." and prefix lcAddModule a second time.
    /// </summary>
    public class ExportDBF
    {

        /// <summary>
        /// путь к папке шаблонов на сервере
        /// </summary>
        public string instPath = @"c:\client";

        /// <summary>
        /// имя файла-репмейкера
        /// </summary>
        public string repmakerName = "repmaker_h";

        /// <summary>
        /// имя дбф файла без расширения и пути
        /// </summary>
        public string v_reportName = "v_report"; 
        /// <summary>
        /// Путь к папке временного хранения шаблонов на сервере, пример c:\client\new_rep
        /// </summary>
        public string pathTempl;
        /// <summary>
        /// Путь к папке хранения пакетов готовой документации, пример c:\client\out
        /// </summary>
        public string pathOut;
        /// <summary>
        /// Путь к папке хранения dbf файлов, пример c:\client\dbf
        /// </summary>
        public string pathDbf;

        /// <summary>
        /// ODBC connection string for the dBase driver, built in the constructor with DefaultDir
        /// and DBQ set to the session pathDbf and FILEDSN naming sss.dsn under dsnPath; SaveDS1 and
        /// SaveDS2 open their connections from it.
        /// </summary>
        string str_c;
        int c_dataCount;
        SqlConnection sc;
        string userID;
        string repNum,texts, checks, options, otVals, treeNames, combo, group;
        /// <summary>
        /// Data set passed to the constructor; createDir matches file names against its table
        /// names, and exportDataDbf renames those tables in place by adding "c_".
        /// </summary>
        DataSet ds;
        /// <summary>
        /// Chooses the save method in exportDataDbf: 0 standard with ODBC fallback, 1 OleDb Update
        /// only, 2 OleDb row inserts, 3 ODBC row inserts, 4 and 5 SaveDSMode4; any other value
        /// writes no table files.
        /// </summary>
        int exportMethod; 
        string mode = "";
        
        /// <summary>
        /// дополнительный модуль используемый в связке с ид отчета
        /// </summary>
        public string lcAddModule="";      
        
        /// <summary>
        /// Built in the constructor as path + tempFolderWP + "/OUT/" + sessionID + "/", with
        /// forward slashes, unlike the backslash paths used for files in this class.
        /// </summary>
        public string pathOut1 = "";
                
        /// <summary>
        /// Template name without its last extension, set by createReport; it names the template
        /// archive, so "budget.xlt" gives "budget" and pathOut + "budget.zip".
        /// </summary>
        public string templName1 = "";
        public string templName = "test";
        /// <summary>
        /// Root of the system drive plus the ODBC data sources folder: for a SystemDirectory of
        /// C:\Windows\system32 the first backslash is at index 2, Substring(0, 3) gives "C:\", and
        /// the result is "C:\program files\common files\odbc\data sources".
        /// </summary>
        private string dsnPath= Environment.SystemDirectory.Substring(0,Environment.SystemDirectory.IndexOf('\\')+1)+@"program files\common files\odbc\data sources";

        
        
        /// <summary>
        /// Writes the file DSN sss.dsn that str_c names through FILEDSN, pointing the dBase driver
        /// at the current pathDbf. SaveDS1 calls it before each ODBC export, so the file always
        /// matches the session folder of the instance that runs. CreateText replaces an existing
        /// file. Any error is only logged and never reaches the caller.
        /// </summary>
        public void writeDSN()
        {
            try
            {
                FileInfo f = new FileInfo(dsnPath +@"\sss.dsn");
                StreamWriter w = f.CreateText();

                w.WriteLine("[ODBC]");
                w.WriteLine("DRIVER=Driver do Microsoft dBase (*.dbf)");
                w.WriteLine("UID=admin");
                w.WriteLine("UserCommitSync=Yes");
                w.WriteLine("Threads=3");
                w.WriteLine("Statistics=0");
                w.WriteLine("SafeTransactions=0");
                w.WriteLine("PageTimeout=5");
                w.WriteLine("MaxScanRows=8");
                w.WriteLine("MaxBufferSize=2048");
                w.WriteLine("FIL=dBase 5.0");
                w.WriteLine("DriverId=533");
                w.WriteLine("Deleted=0");
                // pathDbf ends with a backslash, as the constructor builds it, so DefaultDir and
                // DBQ both name the session dbf folder itself.
                w.WriteLine(string.Format("DefaultDir={0}", this.pathDbf));
                w.WriteLine(string.Format("DBQ={0}", this.pathDbf));
                w.WriteLine("CollatingSequence=ASCII");

                w.Close();
            }
            catch (Exception e)
            {
                string userMessage = string.Format("Ошибка при записи DSN<br>{0}", e.Message);
                Logger.Error(userMessage, e);
                
            }

        }

        /// <summary>
        /// Writes sss2.dsn in the same folder for the Visual FoxPro ODBC driver, with SourceDB set
        /// to pathDbf; errors are only logged, as in writeDSN.
        /// </summary>
        public void writeDSN1()
        {
            try
            {
                FileInfo f = new FileInfo(dsnPath +@"\sss2.dsn");
                StreamWriter w = f.CreateText();

                w.WriteLine("[ODBC]");
                w.WriteLine("DRIVER=Microsoft FoxPro VFP Driver (*.dbf)");
                w.WriteLine("UID=");
                w.WriteLine("Deleted=Yes");
                w.WriteLine("Null=Yes");
                w.WriteLine("Collate=Machine");
                w.WriteLine("BackgroundFetch=Yes");
                w.WriteLine("Exclusive=No");
                w.WriteLine("SourceType=DBF");
                w.WriteLine(string.Format("SourceDB={0}", this.pathDbf));
                w.Close();
            }
            catch (Exception e)
            {
                string userMessage = string.Format("Ошибка при записи DSN<br>{0}", e.Message);
                Logger.Error(userMessage, e);
                
            }
        }
        /// <summary>
        /// Create report
        /// </summary>
        /// <param name="cShablon">Cshablon</param>
        /// <param name="repmaker">Имя бмнарника репмейкера</param>
        /// <param name="repName">Имя дбф файла</param>
        /// <param name="addDbf">Дополнительный данные в дбф</param>
        /// <param name="packMethod">Метод пакетирования</param>
        /// <param name="dsNastr">Настройки</param>
        /// <returns></returns>
        public int createReport(string cShablon, string repmaker, string repName, DataSet addDbf, string packMethod, DataSet dsNastr)
        {
            this.repmakerName = repmaker;
            // createDir has to run before exportDataDbf: it matches files against "c_" + the table
            // names, which only works while the tables still carry their unprefixed names.
            createDir();
            // This exports the data set given to the constructor, then the settings of dsNastr
            // as c_nastr, which is read below.
            exportDataDbf(ds);
            exportNastrDbf(dsNastr);
            // Both strings point the VFP OLE DB provider at pathDbf. The connection is opened and
            // closed once with MACHINE collation and then switched to RUSSIAN for the read of
            // c_nastr; an open failure throws out of createReport after the dbf files were already
            // written.
            string Conn_string = "Collating Sequence=MACHINE;User ID=;DSN=;Password=;Provider=VFPOLEDB.1;Cache Authentication=False;Data Source=" +
                this.pathDbf + ";Mask Password=False;Mode=Share Deny None;Extended Properties=;Encrypt Password=False";

            string Conn_sString = "Collating Sequence=RUSSIAN;User ID=;DSN=;Password=;Provider=VFPOLEDB.1;Cache Authentication=False;Data Source=" + this.pathDbf + ";Mask Password=False;Mode=Share Deny None;Extended Properties=;Encrypt Password=False";

            OleDbConnection con = new OleDbConnection(Conn_string);
            con.Open();
            con.Close();
            con.ConnectionString = Conn_sString;
            DataSet ds1 = new DataSet("ds1");
            // Without dsNastr there is no c_nastr in pathDbf: Fill throws and createReport stops
            // before the ini and the packing.
            OleDbDataAdapter ad = new OleDbDataAdapter("select * from c_nastr", con);
            ad.Fill(ds1);

            // Extra tables are written only for the REPMAKER_Q repmaker, compared after Trim and
            // ToUpper so " repmaker_q " matches, and only when addDbf holds at least one table.
            if (addDbf != null && repmakerName.ToUpper().Trim() == "REPMAKER_Q" && addDbf.Tables.Count > 0)
            {
                exportAddDbf(addDbf);
            }
            // A template name without any dot gets ".xlt", so "budget" becomes "budget.xlt"; a dot
            // anywhere, as in "my.budget", keeps the name unchanged.
            if (cShablon.IndexOf('.') == -1)
            {
                cShablon += ".xlt";
            }
            templName = cShablon;
            // Cuts at the last dot, so "budget.xlt" gives "budget"; the name always contains a dot
            // here because of the step above.
            templName1 = cShablon.Substring(0, cShablon.LastIndexOf('.'));
            // The test ignores case and finds ".xlt" anywhere, so "Budget.XLT" and "budget.xltx"
            // pass while "budget.xls" takes the -1 branch.
            if (cShablon.ToLower().IndexOf(".xlt") > -1)
            {
                generateIni(cShablon);
                this.packFiles(packMethod);
                // The module prefix is applied after packFiles, so the archive pattern uses the
                // bare module name, and the field keeps the prefixed value after the call.
                if (lcAddModule != "")
                {
                    lcAddModule = instPath + "modules\\" + lcAddModule;
                }

                return 0;

            }
            else
            {
                // -1 comes back after the dbf tables were written and pathOut emptied, but with no
                // ini file and no archives.
                return -1;

            }

            
        }


        /// <summary>
        /// Writes the extra tables of a REPMAKER_Q report. Tables are renamed by position to
        /// c_stru1, c_stru2, c_header and c_footer, the names createDir deletes; a fifth table
        /// makes dataTableNames[4] throw IndexOutOfRangeException. Column types follow the same
        /// mapping as exportDataDbf, and the save always uses SaveDS with SaveDS1 as fallback,
        /// whatever exportMethod holds.
        /// </summary>
        private void exportAddDbf(DataSet ds)
        {
            string[] selComList = new string[ds.Tables.Count + 1];
            string[] crComList = new string[ds.Tables.Count + 1];
            string[] tableNames = new string[ds.Tables.Count + 1];
            OleDbCommand comand = new OleDbCommand();
            OdbcCommand comand1 = new OdbcCommand();
            OleDbCommand oraComand = new OleDbCommand();
            OdbcDataAdapter adapter1 = new OdbcDataAdapter();
            adapter1.MissingSchemaAction = MissingSchemaAction.AddWithKey;
            string Conn_string = "Collating Sequence=MACHINE;User ID=;DSN=;Password=;Provider=VFPOLEDB.1;Cache Authentication=False;Data Source=" +
                this.pathDbf + ";Mask Password=False;Mode=Share Deny None;Extended Properties=;Encrypt Password=False";

            OleDbConnection fbb = new OleDbConnection(Conn_string);
            fbb.Open();
            fbb.Close();
            fbb.ConnectionString = "Collating Sequence=RUSSIAN;User ID=;DSN=;Password=;Provider=VFPOLEDB.1;Cache Authentication=False;Data Source=" + this.pathDbf + ";Mask Password=False;Mode=Share Deny None;Extended Properties=;Encrypt Password=False";

            string rs = "";
            string t = "";
            DataSet DSF = new DataSet("DSF");
            StringBuilder elist = new StringBuilder(500);
            StringBuilder selList = new StringBuilder(1000);
            string[] dataTableNames = new string[] {"c_stru1","c_stru2","c_header","c_footer"};
            int j = 0;
            foreach (DataTable dt in ds.Tables)
            {
                // Renames the caller's table in place; this name becomes the dbf file name in
                // SaveDS and SaveDS1.
                dt.TableName = dataTableNames[j];

                t = "";
                elist = new StringBuilder(500);
                tableNames[j] = dt.TableName;

                foreach (DataColumn c in dt.Columns)
                {
                    rs += c.ColumnName + ":" + c.DataType.ToString() + ",";
                    string ColumnName = c.ColumnName;
                    string ColumnDataType = c.DataType.ToString();
                    string strDataType = "";
                    int max;

                    //foxpro   Types
                    switch (ColumnDataType)
                    {
                        //integer
                        case "System.Int64":
                        case "System.Int32":
                        case "System.Int16":
                            {
                                strDataType = "Int";
                                break;
                            }
                        //String
                        case "System.String":
                        case "System.Object":
                            {
                                // Char width is the longest ToString length in the column, at
                                // least 1: values "ab" and "abcde" give Char(5), and an empty
                                // table or an all-null column gives Char(1), since DBNull converts
                                // to "".
                                max = 1;
                                foreach (DataRow r in dt.Rows)
                                {
                                    if (r[c.ColumnName].ToString().Length > max)
                                    {
                                        max = r[c.ColumnName].ToString().Length;
                                    }
                                }
                                // 255 characters or more switch the column to Memo, whose content
                                // FoxPro keeps in an .fpt file next to the dbf; a longest value of
                                // 254 still gives Char(254).
                                if (max < 255)
                                {
                                    strDataType = string.Format("Char({0})", max);
                                }
                                else
                                {
                                    strDataType = "Memo";
                                }

                                break;
                            }
                        //денежный тип
                        case "System.Decimal":
                            strDataType = "Y";
                            break;
                        //boolean
                        case "System.Boolean":
                            strDataType = "Logical";
                            break;
                        //DateTime
                        case "System.DateTime":
                            strDataType = "DateTime";
                            break;


                    }
                    // Each column becomes "[Name] Type null,"; a type the switch does not cover,
                    // such as Byte[], leaves the type empty and gives "[Name]  null".
                    t = t + "[" + ColumnName + "] " + strDataType + " null,";
                    elist.AppendFormat("[{0}],", ColumnName);

                }

                // Drops the trailing comma; a table with no columns leaves t empty, and
                // Substring(0, -1) throws ArgumentOutOfRangeException.
                t = t.Substring(0, t.Length - 1);

                String fieldList = elist.ToString();
                fieldList = fieldList.Substring(0, fieldList.Length - 1);
                String selCom = string.Format("select {1} from {0}",
                    dt.TableName, fieldList);

                // For a table c_stru1 with Name (longest value 5) and Sum (Decimal) this gives
                // "create table c_stru1([Name] Char(5) null,[Sum] Y null)" and "select
                // [Name],[Sum] from c_stru1"; the brackets are stripped from the select before
                // SaveDS gets it.
                selComList[j] = selCom; crComList[j] = string.Format("create table {1}({0})", t, dt.TableName);
                comand1.CommandText = selCom; adapter1.SelectCommand = comand1;

                j++;
            }

            // The copy is taken after renaming, so SaveDS1 sees the same table names and rows as
            // SaveDS.
            DSF = ds.Copy();
            for (int i = 0; i < ds.Tables.Count; i++)
            {

                try
                {
                    // SaveDS deletes the table file and rethrows on error, which lets this catch
                    // rebuild the table through ODBC, where the create statement uses Currency in
                    // place of Y.
                    SaveDS(ds, tableNames[i], selComList[i].Replace("[", "").Replace("]", ""), crComList[i], this.pathDbf, i);
                    
                    
                }
                catch(Exception ex)
                {
                    Logger.Warn("Запуск ОДБЦ:" + ex.Message);
                    // If SaveDS1 throws as well, the exception leaves exportAddDbf and
                    // createReport.
                    SaveDS1(DSF, i, crComList[i].Replace(" Y null", " Currency null"));
                }
                
            }
            if (fbb.State == System.Data.ConnectionState.Open)
            {
                fbb.Close();
            }

        }
        /// <summary>
        /// конвертирует дбф из дос в винду
        /// </summary>
        private void convertDbfFormat()
        {
            bool isWin = true;
            // Works on the fixed path c:\client\c_data.dbf and a c_data.tmp beside it, not on
            // pathDbf.
            if (File.Exists(@"c:\client\c_data.dbf"))
            {
                FileStream s = File.Open(@"c:\client\c_data.dbf", FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);
                FileStream r = File.Open(@"c:\client\c_data.tmp", FileMode.CreateNew, FileAccess.ReadWrite, FileShare.ReadWrite);
                //читаем заголовок
                byte[] b = new byte[32];
                s.Read(b, 0, 31);
                // The dBase header keeps its length in bytes 8-9 and the record length in bytes
                // 10-11; for a 161-byte header (b[8]=161, b[9]=0) headLen is 161 - 32 = 129, the
                // field descriptors and terminator after the fixed 32-byte block.
                int headLen = Convert.ToInt32(b[8] + 255 * b[9]) - 32;
                int oneRow = Convert.ToInt32(b[10] + 255 * b[11]);

                // Any value of byte 29 other than 0xC9 marks the rows as cp866 text to be recoded,
                // and the byte is set to 0xC9 in the copied header.
                if (b[29] != 0xC9)
                {
                    isWin = false;
                    b[29] = 0xC9;
                }

                r.Write(b, 0, 31);
                //читаем шапку таблицы
                b = new byte[headLen + 1];
                s.Read(b, 0, headLen);
                r.Write(b, 0, headLen);

                b = new byte[oneRow + 1];
                int i;
                // Rows are copied in chunks of oneRow bytes; the last read can be shorter, for
                // example only the end-of-file marker, and just the i bytes read are written.
                while ((i = s.Read(b, 0, oneRow)) > 0)
                {
                    if (!isWin)
                    {
                        // Decodes the whole oneRow buffer as cp866 and encodes it as windows-1251;
                        // both are single-byte encodings, so the new buffer keeps the oneRow
                        // length.
                        b = Encoding.GetEncoding("windows-1251").GetBytes(Encoding.GetEncoding("cp866").GetChars(b, 0, oneRow), 0, oneRow);
                    }
                    r.Write(b, 0, i);
                    //записиваем строку кодируем ее если она не кодирована
                }
                r.Close();
                s.Close();
                File.Delete(@"c:\client\c_data.dbf");
                File.Move(@"c:\client\c_data.tmp", this.pathDbf + @"c:\client\c_data.dbf");
                File.Delete(@"c:\client\c_data.tmp");
            }

        }

        /// <summary>
        /// A file in pathDbf (.dbf, .fpt, ...) is deleted when its name without the extension is a
        /// table that this export creates: "c_" with a table name of the data set, c_nastr, or an
        /// extra table of exportAddDbf. Case is ignored. All subfolders are removed, and pathOut
        /// is fully emptied.
        /// </summary>
        private void createDir()
        {
            // Both folders are created when missing, so the first report of a session also goes
            // through here without error.
            DirectoryInfo dir = new DirectoryInfo(this.pathDbf);

            if (!dir.Exists)
            {
                dir.Create();
            }
            FileInfo[] file = dir.GetFiles();
            DirectoryInfo[] dir1 = dir.GetDirectories();
            foreach (FileInfo fi in file)
            {
                string name = Path.GetFileNameWithoutExtension(fi.Name).ToLower();
                foreach (DataTable table in this.ds.Tables)
                {
                    if (name == ("c_" + table.TableName).ToLower())
                    {
                        fi.Delete();
                    }

                }
                if (Array.IndexOf(new string[] { "c_nastr", "c_stru1", "c_stru2", "c_header", "c_footer" }, name) >= 0)
                {
                    fi.Delete();
                }




            }
            // dir1 was listed before the file loop; every subfolder is deleted together with its
            // contents.
            foreach (DirectoryInfo di in dir1)
            {
                di.Delete(true);
            }
            // In pathOut every file is deleted, but its subfolders stay.
            dir = new DirectoryInfo(this.pathOut);
            if (!dir.Exists)
            {
                dir.Create();
            }

            file = dir.GetFiles();
            foreach (FileInfo fi in file)
            {
                fi.Delete();
            }
            

        }
        /// <summary>
        /// Запаковка файлов.
        /// </summary>
        /// <param name="packMethod">метод запаковки</param>
        
        private void packFiles(string packMethod)
        {
            // Only the exact lowercase "zip" selects zip; any other value, null included, packs
            // with arj32.
            if (packMethod == "zip")
            {
                try
                {
                    // Each archive is built in its own try, so a failed one is logged and the rest
                    // are still attempted; the template archive is taken from pathTempl with
                    // templName selecting the file.
                    Zipper.compress(pathOut + this.templName1 + ".zip", pathTempl, false, templName);
                }
                catch (Exception e)
                {
                    Logger.Error("Ошибка при запаковке файла(" + pathOut + templName1 + ".zip)", e);
                }
                try
                {
                    // Without an extra module the modules archive is selected by an expression
                    // listing the .bas files, each name anchored to the end with $.
                    if (string.IsNullOrEmpty(lcAddModule))
                    {
                        Zipper.compress(pathOut + "modules.zip", pathTempl, true, @"((repmaker_h.bas$)|(repmaker_t.bas$)|(repmaker.bas$)|(function.bas$)|(odbc.bas$)|(projbudg.bas$)|(StringFunc.bas$))");
                    }
                    else
                    {
                        // lcAddModule is added as the first alternative, at this point still
                        // without the instPath prefix that createReport adds afterwards.
                        Zipper.compress(pathOut + "modules.zip", pathTempl, true, "((" + lcAddModule + @")|(repmaker_h.bas$)|(repmaker_t.bas$)|(repmaker.bas$)|(function.bas$)|(odbc.bas$)|(projbudg.bas$)|(StringFunc.bas$))");
                    }


                }
                catch (Exception e)
                {
                    Logger.Error("Ошибка при запаковке файла(" + pathOut + "modules.zip)", e);

                }
                try
                {
                    // The repmaker workbook is repmakerName + ".xls" from pathTempl, packed into
                    // repmakerName + ".zip".
                    Zipper.compress(pathOut + this.repmakerName + ".zip", pathTempl, false, this.repmakerName + ".xls");

                }
                catch (Exception e)
                {
                    Logger.Error("Ошибка при запаковке файла(" + pathOut + repmakerName + ".zip)", e);

                }
                try
                {
                    // The data archive takes from pathDbf the report ini and every .dbf and .fpt
                    // file, so c_nastr and the extra tables go along with the c_ tables; for
                    // v_report123456789 the pattern is
                    // "((v_report123456789.ini)|(\.dbf$)|(\.fpt$))".
                    Zipper.compress(pathOut + this.v_reportName + ".zip", pathDbf, false, string.Format(@"(({0}.ini)|(\.dbf$)|(\.fpt$))", this.v_reportName));

                }
                catch (Exception e)
                {
                    Logger.Error("Ошибка при запаковке файла(" + pathOut + v_reportName + ".zip)", e);

                }

            }
            else
            {
                Logger.Debug("Запаковка файлов." + DateTime.Now.ToLongDateString() + " " + DateTime.Now.ToLongTimeString() + this.userID);
                try
                {
                    // The four arj32 runs go one after another in one try, so an exception in one
                    // skips the rest; each is "a <archive> <files>", with names quoted by
                    // quoteArg, and the first three run in pathTempl.
                    runArj(pathTempl, "a " + quoteArg(pathOut + this.templName1 + ".arj") + " " + quoteArg(templName));
                    runArj(pathTempl, "a " + quoteArg(pathOut + "modules.arj") + " MODULES");
                    // The arj name is repmakerName lowercased with ".xls" replaced:
                    // "Repmaker_Q.xls" gives "repmaker_q.arj", while "repmaker_h" stays as it is.
                    runArj(pathTempl, "a " + quoteArg(pathOut + repmakerName.ToLower().Replace(".xls", ".arj")) + " " + quoteArg(repmakerName + ".xls"));
                    // Run in pathDbf so the ini name and the wildcards *.dbf and *.fpt are
                    // resolved in the session dbf folder.
                    runArj(this.pathDbf, "a " + quoteArg(this.pathOut + this.v_reportName + ".arj") + " " + quoteArg(this.v_reportName + ".ini") + " *.dbf *.fpt");
                }
                catch (IOException e)
                {
                    // An IOException is logged and not passed on; any other exception, the
                    // ArgumentException from quoteArg included, is logged and rethrown below.
                    Logger.Error(e.Message);
                    if (e.InnerException != null)
                    {
                        Logger.Error(e.InnerException.Message);
                    }
                    Logger.Error(e.Source);
                    Logger.Error(e.StackTrace);
                }
                catch (Exception e)
                {
                    Logger.Error(e.Message);
                    if (e.InnerException != null)
                    {
                        Logger.Error(e.InnerException.Message);
                    }
                    Logger.Error(e.Source);
                    Logger.Error(e.StackTrace);
                    // throw e restarts the stack trace of e here; the original trace is the one
                    // logged just above.
                    throw e;
                }


            }

        }

        /// <summary>
        /// Wraps a file name in double quotes for the arj32 command line, so c:\out\a b.arj becomes
        /// "c:\out\a b.arj"; a name that already holds a quote is rejected with ArgumentException.
        /// </summary>
        private static string quoteArg(string value)
        {
            if (value.IndexOf('"') >= 0)
            {
                throw new ArgumentException("Недопустимое имя файла: " + value);
            }
            return "\"" + value + "\"";
        }

        /// <summary>
        /// Starts arj32 without the shell in the given folder and blocks until it exits; the call
        /// returns the same way whatever the exit code.
        /// </summary>
        private static void runArj(string workingDirectory, string arguments)
        {
            Process p = new Process();
            p.StartInfo.FileName = "arj32";
            p.StartInfo.Arguments = arguments;
            p.StartInfo.WorkingDirectory = workingDirectory;
            p.StartInfo.UseShellExecute = false;
            p.Start();
            p.WaitForExit();
            p.Close();
        }
        /// <summary>
        /// Генерация ini-файла отчета
        /// </summary>
        /// <param name="templ">templ</param>
        private void generateIni(object templ)
        {

            // The ini goes into pathDbf, so packFiles puts it into the data archive; under
            // [Cells], A2 and C2 hold instPath, B2 the template name and D2 a fixed query.
            FileInfo Af = new FileInfo(this.pathDbf + v_reportName + ".ini");
            StreamWriter AStream = Af.CreateText();
            AStream.WriteLine("[Cells]");
            AStream.WriteLine(string.Format("A2={0}", this.instPath));
            AStream.WriteLine(string.Format("B2={0}", templ));
            AStream.WriteLine(string.Format("C2={0}", this.instPath));
            // The query always names c_data.dbf, the file exportDataDbf produces from a table
            // named "data".
            AStream.WriteLine(string.Format("D2={0}", "select * from c_data.dbf"));
            AStream.Close();

        }
        /// <summary>
        /// Only the first table is renamed to "nastr", which exportDataDbf turns into c_nastr, the
        /// table createReport reads back; further tables get the "c_" prefix on their own names. A
        /// null or empty set exports nothing, and createReport then fails at the c_nastr select.
        /// </summary>
        private void exportNastrDbf(DataSet dsNastr)
        {
            if (dsNastr != null && dsNastr.Tables.Count > 0)
            {
                dsNastr.Tables[0].TableName = "nastr";
                exportDataDbf(dsNastr);
            }
        }
        /// <summary>
        /// Writes each table of the given set as pathDbf + "c_" + name + ".dbf". It renames the
        /// tables in place, builds the create and select statements from the column types and hands
        /// each table to the save method that exportMethod picks. Running it twice on the same set
        /// gives "c_c_" names.
        /// </summary>
        private void exportDataDbf(DataSet ds)
        {
            string[] selComList = new string[ds.Tables.Count + 1];
            string[] crComList = new string[ds.Tables.Count + 1];
            string[] tableNames = new string[ds.Tables.Count + 1];
            OleDbCommand comand = new OleDbCommand();
            OdbcCommand comand1 = new OdbcCommand();
            OleDbCommand oraComand = new OleDbCommand();
            OdbcDataAdapter adapter1 = new OdbcDataAdapter();
            adapter1.MissingSchemaAction = MissingSchemaAction.AddWithKey;
            string Conn_string = "Collating Sequence=MACHINE;User ID=;DSN=;Password=;Provider=VFPOLEDB.1;Cache Authentication=False;Data Source=" +
                this.pathDbf + ";Mask Password=False;Mode=Share Deny None;Extended Properties=;Encrypt Password=False";

            // The connection is opened and closed once with MACHINE collation, then switched to
            // RUSSIAN; an open failure throws before any table is renamed.
            OleDbConnection fbb = new OleDbConnection(Conn_string);
            fbb.Open();
            fbb.Close();
            fbb.ConnectionString = "Collating Sequence=RUSSIAN;User ID=;DSN=;Password=;Provider=VFPOLEDB.1;Cache Authentication=False;Data Source=" + this.pathDbf + ";Mask Password=False;Mode=Share Deny None;Extended Properties=;Encrypt Password=False";

            string rs = "";
            string t = "";
            DataSet DSF = new DataSet("DSF");
            StringBuilder elist = new StringBuilder(500);
            StringBuilder selList = new StringBuilder(1000);

            int j = 0;
            foreach (DataTable dt in ds.Tables)
            {
                dt.TableName = "c_" + dt.TableName;

                t = "";
                elist = new StringBuilder(500);
                tableNames[j] = dt.TableName;

                foreach (DataColumn c in dt.Columns)
                {
                    // Guid columns are left out of the table definition and the insert lists.
                    // The value in row 0 is cleared when the table has rows.
                    if (c.DataType == typeof(Guid))
                    {
                        if (dt.Rows.Count > 0)
                        {
                            dt.Rows[0][c] = DBNull.Value;
                        }
                        continue;
                    }
                    
                    rs += c.ColumnName + ":" + c.DataType.ToString() + ",";
                    string ColumnName = c.ColumnName;
                    string ColumnDataType = c.DataType.ToString();
                    string strDataType = "";
                    int max;

                    //foxpro   Types
                    switch (ColumnDataType)
                    {
                        //integer
                        case "System.Int64":
                        case "System.Int32":
                        case "System.Int16":
                            {
                                strDataType = "Int";
                                break;
                            }
                        //String
                        case "System.String":
                        case "System.Object":
                            {
                                max = 1;
                                foreach (DataRow r in dt.Rows)
                                {
                                    if (r[c.ColumnName].ToString().Length > max)
                                    {
                                        max = r[c.ColumnName].ToString().Length;
                                    }
                                }
                                if (max < 255)
                                {
                                    strDataType = string.Format("Char({0})", max);
                                }
                                else
                                {
                                    strDataType = "Memo";
                                }

                                break;
                            }
                        //денежный тип
                        case "System.Decimal":
                            strDataType = "Y";
                            break;
                        //boolean
                        case "System.Boolean":
                            strDataType = "Logical";
                            break;
                        //DateTime
                        case "System.DateTime":
                            strDataType = "DateTime";
                            break;


                    }
                    t = t + "[" + ColumnName + "] " + strDataType + " null,";
                    elist.AppendFormat("[{0}],", ColumnName);

                }

                // If every column is Guid, t stays empty and this Substring throws
                // ArgumentOutOfRangeException.
                t = t.Substring(0, t.Length - 1);

                String fieldList = elist.ToString();
                fieldList = fieldList.Substring(0, fieldList.Length - 1);
                String selCom = string.Format("select {1} from {0}",
                    dt.TableName, fieldList);

                selComList[j] = selCom; crComList[j] = string.Format("create table {1}({0})", t, dt.TableName);
                comand1.CommandText = selCom; adapter1.SelectCommand = comand1;

                j++;
            }

            // The copy holds the renamed tables and the cleared Guid cells, and serves only the
            // ODBC fallback of method 0.
            DSF = ds.Copy();
            for (int i = 0; i < ds.Tables.Count; i++)
            {
                
                // The statements are taken by position i, in the order in which the loop above
                // filled them.
                switch (exportMethod)
                {
                    case 0:
                        try
                        {
                            // SaveDS deletes the table file and rethrows on error; the catch then
                            // rebuilds the table through ODBC with Y replaced by Currency.
                            SaveDS(ds, tableNames[i], selComList[i].Replace("[", "").Replace("]", ""), crComList[i], this.pathDbf, i);
                            
                        }
                        catch(Exception ex)
                        {
                            Logger.Warn("Запуск ОДБЦ:" + ex.Message);
                            SaveDS1(DSF, i, crComList[i].Replace(" Y null", " Currency null"));
                        }
                        break;
                    // Methods 1 and 2 log their own errors and return normally, so a failed table
                    // does not stop the following ones.
                    case 1:
                        SaveDSMode1(ds, tableNames[i], selComList[i].Replace("[", "").Replace("]", ""), crComList[i], this.pathDbf, i);
                        break;
                    case 2:
                        SaveDSMode2(ds, tableNames[i], selComList[i].Replace("[", "").Replace("]", ""), crComList[i], this.pathDbf, i);
                        break;
                    // Method 3 goes straight to ODBC; its errors are not caught here and end the
                    // whole export.
                    case 3:
                        SaveDSMode3(ds, tableNames[i], selComList[i].Replace("[", "").Replace("]", ""), crComList[i], this.pathDbf, i);
                        break;
                    // Methods 4 and 5 only log a debug line, so these tables get no dbf file.
                    case 4:
                        SaveDSMode4(ds, tableNames[i], this.pathDbf, i);
                        break;
                    case 5:
                        SaveDSMode4(ds, tableNames[i], this.pathDbf, i);
                        break;
                        
                }
                
            }
            if (fbb.State == System.Data.ConnectionState.Open)
            {
                fbb.Close();
            }

        }
        /// <summary>
        /// Static form of the type mapping: Decimal maps to Currency rather than Y, and only
        /// System.String, not System.Object, gets a Char width; any other type returns "".
        /// ("System.String", 12) gives "Char(12)", and ("System.String", 255) gives "Memo".
        /// </summary>
        public static string getStrFieldTypeName(string type, int max)
        {
            string result = "";
            //foxpro   Types
            switch (type)
            {
                //integer
                case "System.Int64":
                case "System.Int32":
                case "System.Int16":
                    {
                        result = "Int";
                        break;
                    }
                //String
                case "System.String":
                    {
                        if (max < 255)
                        {
                            result = string.Format("Char({0})", max);
                        }
                        else
                        {
                            result = "Memo";
                        }

                        break;
                    }
                //денежный тип
                case "System.Decimal":
                    result = "Currency";
                    break;
                //boolean
                case "System.Boolean":
                    result = "Logical";
                    break;
                //DateTime
                case "System.DateTime":
                    result = "DateTime";
                    break;


            }
            return result;
        }
        void SaveDSMode4(DataSet ds, string p, string pathDbf, int t)
        {
            Logger.Debug("Заглушка выгрузки через DexportDBF");

        }
        /// <summary>
        /// ODBC export of table t: it writes the DSN, runs the create statement, inserts each row
        /// with its own open and close, then rewrites header byte 29 and recodes cp866 rows.
        /// Callers pass the create statement with " Y null" already changed to " Currency null".
        /// The file name comes from the table name, so the table must already carry its final name.
        /// </summary>
        void SaveDS1(DataSet DSF, int t, string foxCreateTables)
        {

            //Выгрузка через ODBC Insert;
            OdbcConnection myODBCConn = new OdbcConnection(this.str_c);
            // The DSN is rewritten before the connection opens, since str_c names it through
            // FILEDSN.
            writeDSN();
            OdbcCommand myODBCCmd = new OdbcCommand(foxCreateTables, myODBCConn);

            if (myODBCConn.State != ConnectionState.Open)
            {
                myODBCConn.Open();
            }
            myODBCCmd.ExecuteNonQuery();
            if (myODBCConn.State != ConnectionState.Closed)
            {
                myODBCConn.Close();
            }
            // Each row opens and closes the connection; an insert error throws out of the loop,
            // and the rows inserted so far stay in the file.
            foreach (DataRow row in DSF.Tables[t].Rows)
            {
                if (myODBCConn.State != ConnectionState.Open)
                {
                    myODBCConn.Open();
                }
                string strInsertFirst = "";
                string strInsertSend = "";
                ArrayList values = new ArrayList();
                foreach (DataColumn c in DSF.Tables[t].Columns)
                {
                    // exportDataDbf leaves Guid columns out of the create statement.
                    if (c.DataType == typeof(Guid))
                    {
                        continue;
                    }
                    strInsertFirst += "[" + c.ColumnName + "],";
                    // Null cells become the literal null; other values are written by column type
                    // below.
                    if (row[c.ColumnName] != DBNull.Value)
                    {
                        if (c.DataType.ToString() == "System.String" || c.DataType.ToString() == "System.Object")
                        {
                            // Strings and objects are bound as positional ? parameters, added to
                            // values in column order so they line up with the placeholders.
                            strInsertSend += "?,";
                            values.Add(row[c.ColumnName].ToString());
                        }
                        else if (c.DataType.ToString() == "System.DateTime")
                        {
                            // Dates are written as OLE Automation serial numbers of the date part
                            // only: ToString is split at the first space and reparsed with the
                            // current culture, so the time is dropped.
                            strInsertSend += DateTime.Parse(row[c.ColumnName].ToString().Split(' ')[0]).ToOADate() + ",";
                        }
                        else
                        {
                            // Other values use ToString with commas turned into dots, so 12,5 from
                            // a comma-decimal culture is sent as 12.5; booleans go out as True or
                            // False.
                            strInsertSend += (row[c.ColumnName].ToString()).Replace(',', '.') + ",";
                        }
                    }
                    else
                    {
                        strInsertSend += "null,";
                    }
                }
                strInsertFirst = strInsertFirst.Substring(0, strInsertFirst.Length - 1);
                strInsertSend = strInsertSend.Substring(0, strInsertSend.Length - 1);

                myODBCCmd = new OdbcCommand(string.Format("Insert into {0}({1}) values({2})",
                    DSF.Tables[t].TableName, strInsertFirst, strInsertSend), myODBCConn);
                foreach (object value in values)
                {
                    myODBCCmd.Parameters.AddWithValue("?", value);
                }
                myODBCCmd.ExecuteNonQuery();

                if (myODBCConn.State != ConnectionState.Closed)
                {
                    myODBCConn.Close();
                }
            }

            // The copy below opens s + "tmp" with CreateNew, which throws if such a file is left
            // over from an earlier run.
            bool isWin = true;
            string s = pathDbf + "//" + DSF.Tables[t].TableName + ".dbf";
            if (File.Exists(s))
            {
                FileStream fsReadStructure = File.Open(s, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);
                FileStream r = File.Open(s + "tmp", FileMode.CreateNew, FileAccess.ReadWrite, FileShare.ReadWrite);
                //читаем заголовок
                byte[] b = new byte[32];
                fsReadStructure.Read(b, 0, 31);
                int headLen = Convert.ToInt32(b[8] + 255 * b[9]) - 32;
                int oneRow = Convert.ToInt32(b[10] + 255 * b[11]);

                // Here the byte decides whether rows are recoded: a value other than 0xC9 marks
                // cp866 content.
                if (b[29] != 0xC9)
                {
                    isWin = false;
                    b[29] = 0xC9;
                }

                r.Write(b, 0, 31);
                //читаем шапку таблицы
                b = new byte[headLen + 1];
                fsReadStructure.Read(b, 0, headLen);
                r.Write(b, 0, headLen);

                b = new byte[oneRow + 1];
                int i;
                while ((i = fsReadStructure.Read(b, 0, oneRow)) > 0)
                {
                    if (!isWin)
                    {
                        b = Encoding.GetEncoding("windows-1251").GetBytes(Encoding.GetEncoding("cp866").GetChars(b, 0, oneRow), 0, oneRow);
                    }
                    r.Write(b, 0, i);
                    //записиваем строку кодируем ее если она не кодирована
                }
                r.Close();
                fsReadStructure.Close();
            }
            // After the copy the original is deleted and the tmp file takes its name.
            s = pathDbf + "//" + DSF.Tables[t].TableName + ".dbf";
            File.Delete(s);
            File.Move(s + "tmp", s);
            File.Delete(s + "tmp");
        }
        /// <summary>
        /// Variant of the ODBC export: the table is created through OleDb, and rows go through an
        /// ODBC connection built from str_c.Replace("Collate=Machine", "Collate=RUSSIAN"). Dates
        /// are sent as ctod('...') with the current culture's short date, and only System.String
        /// values become parameters. Guid columns are not skipped, and no header rewrite follows.
        /// </summary>
        void SaveDS2(DataSet DSF, int t, string foxCreateTables, string path)
        {
            OdbcConnection myODBCConn = new OdbcConnection(this.str_c);

            myODBCConn.Open();
            myODBCConn.Close();
            myODBCConn = new OdbcConnection(this.str_c.Replace("Collate=Machine", "Collate=RUSSIAN"));

            OdbcCommand myODBCCmd = new OdbcCommand(foxCreateTables, myODBCConn);

            string Conn_string = "Collating Sequence=MACHINE;User ID=;DSN=;Password=;Provider=VFPOLEDB.1;Cache Authentication=False;Data Source=" +
                path + ";Mask Password=False;Mode=Share Deny None;Extended Properties=;Encrypt Password=False";

            string Conn_sString = "Collating Sequence=RUSSIAN;User ID=;DSN=;Password=;Provider=VFPOLEDB.1;Cache Authentication=False;Data Source=" + path + ";Mask Password=False;Mode=Share Deny None;Extended Properties=;Encrypt Password=False";

            OleDbConnection con = new OleDbConnection(Conn_string);
            con.Open();
            con.Close();
            con.ConnectionString = Conn_sString;
            OleDbCommand comand = new OleDbCommand(foxCreateTables, con);
            con.Open();
            comand.ExecuteNonQuery();
            con.Close();

            foreach (DataRow row in DSF.Tables[t].Rows)
            {
                if (myODBCConn.State != ConnectionState.Open)
                {
                    myODBCConn.Open();
                }
                string strInsertFirst = "";
                string strInsertSend = "";
                ArrayList values = new ArrayList();
                foreach (DataColumn c in DSF.Tables[t].Columns)
                {
                    strInsertFirst += "[" + c.ColumnName + "],";
                    if (row[c.ColumnName] != DBNull.Value)
                    {
                        if (c.DataType.ToString() == "System.String")
                        {
                            strInsertSend += "?,";
                            values.Add(row[c.ColumnName].ToString());
                        }
                        else if (c.DataType.ToString() == "System.DateTime")
                        {
                            strInsertSend += string.Format("ctod('{0}'),", Convert.ToDateTime(row[c.ColumnName]).ToShortDateString());
                        }
                        else
                        {
                            strInsertSend += (row[c.ColumnName].ToString()).Replace(',', '.') + ",";
                        }
                    }
                    else
                    {
                        strInsertSend += "null,";
                    }
                }
                strInsertFirst = strInsertFirst.Substring(0, strInsertFirst.Length - 1);
                strInsertSend = strInsertSend.Substring(0, strInsertSend.Length - 1);

                myODBCCmd = new OdbcCommand(string.Format("Insert into {0}({1}) values({2})",
                    DSF.Tables[t].TableName, strInsertFirst, strInsertSend), myODBCConn);
                foreach (object value in values)
                {
                    myODBCCmd.Parameters.AddWithValue("?", value);
                }
                myODBCCmd.ExecuteNonQuery();

                if (myODBCConn.State != ConnectionState.Closed)
                {
                    myODBCConn.Close();
                }




            }
        }
        /// <summary>
        /// This is the standard write. It runs OleDb Update, checks the row count, falls back to
        /// row-by-row OleDb inserts, and finally falls back to ODBC. An error in these steps is
        /// logged, the table file is removed and the error is thrown, so that the caller writes
        /// the table through ODBC.
        /// </summary>
        void SaveDS(DataSet ds, String tablename, String selCom, string crCom, string path, int t)
        {
            Logger.Debug("Выгрузка в стандартном режиме");
            Logger.Debug("Количество строк:" + ds.Tables[t].Rows.Count);


            try
            {
                //путь к папке с dbf      path

                string Conn_string = "Collating Sequence=MACHINE;User ID=;DSN=;Password=;Provider=VFPOLEDB.1;Cache Authentication=False;Data Source=" +
                    path + ";Mask Password=False;Mode=Share Deny None;Extended Properties=;Encrypt Password=False";


                string Conn_sString = "Collating Sequence=RUSSIAN;User ID=;DSN=;Password=;Provider=VFPOLEDB.1;Cache Authentication=False;Data Source=" +
                    path + ";Mask Password=False;Mode=Share Deny None;Extended Properties=;Encrypt Password=False";
                OleDbConnection con = new OleDbConnection(Conn_string);
                con.Open();
                con.Close();
                con.ConnectionString = Conn_sString;
                OleDbCommand comand = new OleDbCommand(crCom, con);
                con.Open();
                comand.ExecuteNonQuery();
                con.Close();




                // The command builder derives the insert command from selCom on the RUSSIAN
                // connection; the adapter opens and closes the connection itself during Update.
                OleDbCommand cwhat_comand1 = new OleDbCommand(selCom, con);
                OleDbDataAdapter Data_adapter2 = new OleDbDataAdapter(cwhat_comand1);
                OleDbCommandBuilder CommandBuilder = new OleDbCommandBuilder(Data_adapter2);

                
                try
                {
                    // Update sends only rows whose RowState is Added, Modified or Deleted; rows
                    // already accepted (Unchanged) are not written, which the row count check
                    // below detects.
                    Data_adapter2.Update(ds, tablename);

                    DataSet DSF = new DataSet();
                    OleDbDataAdapter ad = new OleDbDataAdapter("select * from " + tablename, con);
                    ad.Fill(DSF);

                    // When the file holds a different number of rows than the source, rows are
                    // inserted one by one with the same value rules as SaveDS1.
                    if (DSF.Tables[0].Rows.Count != ds.Tables[tablename].Rows.Count)
                    {
                        Logger.Warn("Попытка построчного сохранения через OleDb: Update не сработал по неизвестной причине");
                        foreach (DataRow row in ds.Tables[tablename].Rows)
                        {
                            OleDbCommand myODBCCmd = new OleDbCommand();
                            string strInsertFirst = "";
                            string strInsertSend = "";
                            foreach (DataColumn c in ds.Tables[tablename].Columns)
                            {
                                if (c.DataType == typeof(Guid))
                                {
                                    continue;
                                }
                                strInsertFirst += string.Format("[{0}],", c.ColumnName);
                                if (row[c.ColumnName] != DBNull.Value)
                                {
                                    if (c.DataType == System.Type.GetType("System.String"))
                                    {
                                        strInsertSend += "?,";
                                        myODBCCmd.Parameters.AddWithValue("?", row[c.ColumnName].ToString());
                                    }
                                    else if (c.DataType.ToString() == "System.DateTime")
                                    {
                                        strInsertSend += DateTime.Parse(row[c.ColumnName].ToString().Split(' ')[0]).ToOADate() + ",";
                                    }
                                    else
                                    {
                                        strInsertSend += (row[c.ColumnName].ToString()).Replace(',', '.') + ",";
                                    }
                                }
                                else
                                {
                                    strInsertSend += "null,";
                                }
                            }

                            // TrimEnd removes the trailing comma; if all columns are Guid both
                            // lists are empty and the statement is "insert into name()values()".
                            strInsertFirst = strInsertFirst.TrimEnd(',');
                            strInsertSend = strInsertSend.TrimEnd(',');


                            myODBCCmd.CommandText = string.Format("insert into {0}({1})values({2})", tablename, strInsertFirst, strInsertSend);
                            myODBCCmd.Connection = con;
                            con.Open();
                            myODBCCmd.ExecuteNonQuery();
                            con.Close();
                        }
                        DataSet DSF1 = new DataSet();
                        ad.Fill(DSF1);
                        // If the count still differs, the dbf file is deleted and the whole table
                        // is written again from ds through SaveDS1, with Currency in place of Y.
                        if (DSF1.Tables[0].Rows.Count != ds.Tables[tablename].Rows.Count)
                        {
                            Logger.Warn("Запуск ОДБЦ: Выгруженная через OleDb таблица пуста");
                            FileInfo f = new FileInfo(pathDbf + tablename + ".dbf");
                            if (f.Exists)
                            {
                                f.Delete();
                            }
                            SaveDS1(ds, t, crCom.Replace(" Y null", " Currency null"));

                        }



                    }

                }
                catch (OleDbException eO)
                {
                    Logger.Error("Ошибка при выгрузке дбф", eO);
                    con.Close();
                    File.Delete(pathDbf + tablename + ".dbf");
                    throw;
                }
                catch (Exception e)
                {

                    Logger.Error("Ошибка при выгрузке дбф", e);
                    con.Close();
                    File.Delete(pathDbf + tablename + ".dbf");
                    throw;
                }
                
            }
            catch (Exception e)
            {
                throw e;
            }
            // Reached only after success; the header byte is set to 0xC9 without recoding the
            // rows.
            string s = pathDbf + tablename + ".dbf";
            if (File.Exists(s))
            {
                FileStream fsReadStructure = File.Open(s, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);
                FileStream r = File.Open(s + "tmp", FileMode.CreateNew, FileAccess.ReadWrite, FileShare.ReadWrite);
                //читаем заголовок
                byte[] b = new byte[32];
                fsReadStructure.Read(b, 0, 31);
                int headLen = Convert.ToInt32(b[8] + 255 * b[9]) - 32;
                int oneRow = Convert.ToInt32(b[10] + 255 * b[11]);

                if (b[29] != 0xC9)
                {
                    b[29] = 0xC9;
                }

                r.Write(b, 0, 31);
                //читаем шапку таблицы
                b = new byte[headLen + 1];
                fsReadStructure.Read(b, 0, headLen);
                r.Write(b, 0, headLen);

                b = new byte[oneRow + 1];
                int i;
                while ((i = fsReadStructure.Read(b, 0, oneRow)) > 0)
                {
                    r.Write(b, 0, i);
                }
                r.Close();
                fsReadStructure.Close();
            }
            File.Delete(s);
            File.Move(s + "tmp", s);
            File.Delete(s + "tmp");
            Logger.Debug("Завершение выгрузки в стандартном режиме");
        }
        /// <summary>
        /// Writes the table only through the OleDb adapter Update. Errors inside are logged and not
        /// thrown, so the method returns normally even when the table stays empty, and rows in
        /// Unchanged state are not written. The header rewrite runs only if the file exists.
        /// </summary>
        void SaveDSMode1(DataSet ds, String tablename, String selCom, string crCom, string path, int t)
        {
            Logger.Debug("Выгрузка через OleDB Update");
            Logger.Debug("Количество строк:" + ds.Tables[t].Rows.Count);

            try
            {
                string Conn_string = "Collating Sequence=MACHINE;User ID=;DSN=;Password=;Provider=VFPOLEDB.1;Cache Authentication=False;Data Source=" +
                    path + ";Mask Password=False;Mode=Share Deny None;Extended Properties=;Encrypt Password=False";
                string Conn_sString = "Collating Sequence=RUSSIAN;User ID=;DSN=;Password=;Provider=VFPOLEDB.1;Cache Authentication=False;Data Source=" +
                    path + ";Mask Password=False;Mode=Share Deny None;Extended Properties=;Encrypt Password=False";
                OleDbConnection con = new OleDbConnection(Conn_string);
                con.Open();
                con.Close();
                con.ConnectionString = Conn_sString;
                OleDbCommand comand = new OleDbCommand(crCom, con);
                con.Open();
                comand.ExecuteNonQuery();
                con.Close();




                OleDbCommand cwhat_comand1 = new OleDbCommand(selCom, con);
                OleDbDataAdapter Data_adapter2 = new OleDbDataAdapter(cwhat_comand1);
                OleDbCommandBuilder CommandBuilder = new OleDbCommandBuilder(Data_adapter2);

                
                try
                {
                    Data_adapter2.Update(ds, tablename);
                    
                    DataSet DSF = new DataSet();
                    OleDbDataAdapter ad = new OleDbDataAdapter("select * from " + tablename, con);
                    ad.Fill(DSF);

                    
                }
                catch (OleDbException eO)
                {
                    Logger.Error("Ошибка при выгрузке дбф", eO);
                }
                catch (Exception e)
                {                    
                    Logger.Error("Ошибка при выгрузке дбф", e);
                }
                
            }
            catch (Exception e)
            {
                throw e;
            }
            string s = pathDbf + tablename + ".dbf";
            if (File.Exists(s))
            {
                FileStream fsReadStructure = File.Open(s, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);
                FileStream r = File.Open(s + "tmp", FileMode.CreateNew, FileAccess.ReadWrite, FileShare.ReadWrite);
                //читаем заголовок
                byte[] b = new byte[32];
                fsReadStructure.Read(b, 0, 31);
                int headLen = Convert.ToInt32(b[8] + 255 * b[9]) - 32;
                int oneRow = Convert.ToInt32(b[10] + 255 * b[11]);

                if (b[29] != 0xC9)
                {
                    b[29] = 0xC9;
                }

                r.Write(b, 0, 31);
                //читаем шапку таблицы
                b = new byte[headLen + 1];
                fsReadStructure.Read(b, 0, headLen);
                r.Write(b, 0, headLen);

                b = new byte[oneRow + 1];
                int i;
                while ((i = fsReadStructure.Read(b, 0, oneRow)) > 0)
                {
                    r.Write(b, 0, i);
                }
                r.Close();
                fsReadStructure.Close();
                File.Delete(s);
                File.Move(s + "tmp", s);
                File.Delete(s + "tmp");
            }
            Logger.Debug("Завершение выгрузки через OleDB Update");
        }
        /// <summary>
        /// Writes each row with its own OleDb insert, using the value rules of SaveDS1 but the
        /// create statement in its Y form. Any error, from the create or from a row, is logged and
        /// ends the loop, so later rows are skipped while earlier ones stay; the header rewrite
        /// still runs on whatever file exists.
        /// </summary>
        void SaveDSMode2(DataSet ds, String tablename, String selCom, string crCom, string path, int t)
        {
            Logger.Debug("Выгрузка через OleDB Iteration");
            Logger.Debug("Количество строк:" + ds.Tables[t].Rows.Count);


            try
            {
                string Conn_string = "Collating Sequence=MACHINE;User ID=;DSN=;Password=;Provider=VFPOLEDB.1;Cache Authentication=False;Data Source=" +
                    path + ";Mask Password=False;Mode=Share Deny None;Extended Properties=;Encrypt Password=False";
                string Conn_sString = "Collating Sequence=RUSSIAN;User ID=;DSN=;Password=;Provider=VFPOLEDB.1;Cache Authentication=False;Data Source=" +
                    path + ";Mask Password=False;Mode=Share Deny None;Extended Properties=;Encrypt Password=False";
                OleDbConnection con = new OleDbConnection(Conn_string);
                con.Open();
                con.Close();
                con.ConnectionString = Conn_sString;
                OleDbCommand comand = new OleDbCommand(crCom, con);
                con.Open();
                comand.ExecuteNonQuery();
                con.Close();


                foreach (DataRow row in ds.Tables[tablename].Rows)
                {
                    OleDbCommand myODBCCmd = new OleDbCommand();
                    string strInsertFirst = "";
                    string strInsertSend = "";
                    foreach (DataColumn c in ds.Tables[tablename].Columns)
                    {
                        if (c.DataType == typeof(Guid))
                        {
                            continue;
                        }
                        strInsertFirst += string.Format("[{0}],", c.ColumnName);
                        if (row[c.ColumnName] != DBNull.Value)
                        {
                            if (c.DataType == System.Type.GetType("System.String"))
                            {
                                strInsertSend += "?,";
                                myODBCCmd.Parameters.AddWithValue("?", row[c.ColumnName].ToString());
                            }
                            else if (c.DataType.ToString() == "System.DateTime")
                            {
                                strInsertSend += DateTime.Parse(row[c.ColumnName].ToString().Split(' ')[0]).ToOADate() + ",";
                            }
                            else
                            {
                                strInsertSend += (row[c.ColumnName].ToString()).Replace(',', '.') + ",";
                            }
                        }
                        else
                        {
                            strInsertSend += "null,";
                        }
                    }

                    strInsertFirst = strInsertFirst.TrimEnd(',');
                    strInsertSend = strInsertSend.TrimEnd(',');


                    myODBCCmd.CommandText = string.Format("insert into {0}({1})values({2})", tablename, strInsertFirst, strInsertSend);
                    myODBCCmd.Connection = con;
                    con.Open();
                    myODBCCmd.ExecuteNonQuery();
                    con.Close();
                }

            }
            catch (OleDbException eO)
            {
                Logger.Error("Ошибка при выгрузке дбф", eO);

            }
            catch (Exception e)
            {

                Logger.Error("Ошибка при выгрузке дбф", e);
            }
            string s = pathDbf + tablename + ".dbf";
            if (File.Exists(s))
            {
                FileStream fsReadStructure = File.Open(s, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);
                FileStream r = File.Open(s + "tmp", FileMode.CreateNew, FileAccess.ReadWrite, FileShare.ReadWrite);
                //читаем заголовок
                byte[] b = new byte[32];
                fsReadStructure.Read(b, 0, 31);
                int headLen = Convert.ToInt32(b[8] + 255 * b[9]) - 32;
                int oneRow = Convert.ToInt32(b[10] + 255 * b[11]);

                if (b[29] != 0xC9)
                {
                    b[29] = 0xC9;
                }

                r.Write(b, 0, 31);
                //читаем шапку таблицы
                b = new byte[headLen + 1];
                fsReadStructure.Read(b, 0, headLen);
                r.Write(b, 0, headLen);

                b = new byte[oneRow + 1];
                int i;
                while ((i = fsReadStructure.Read(b, 0, oneRow)) > 0)
                {
                    r.Write(b, 0, i);
                }
                r.Close();
                fsReadStructure.Close();
                File.Delete(s);
                File.Move(s + "tmp", s);
                File.Delete(s + "tmp");
            }
            Logger.Debug("Завершение выгрузки через OleDB Iteration");
        }
        /// <summary>
        /// ODBC-only export: delegates to SaveDS1, then rewrites the header again; SaveDS1 already
        /// set byte 29 to 0xC9, so this pass only copies the file. str_c is stored before the call
        /// and written back after it.
        /// </summary>
        void SaveDSMode3(DataSet ds, String tablename, String selCom, string crCom, string path, int t)
        {
            Logger.Debug("Выгрузка через ODBC Iteration");
            Logger.Debug("Количество строк:" + ds.Tables[t].Rows.Count);

            //Выгрузка через ODBC Insert;
            string tempConnStr = this.str_c;

            SaveDS1(ds, t, crCom.Replace(" Y null", " Currency null"));
            string s = pathDbf + tablename + ".dbf";
            if (File.Exists(s))
            {
                FileStream fsReadStructure = File.Open(s, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);
                FileStream r = File.Open(s + "tmp", FileMode.CreateNew, FileAccess.ReadWrite, FileShare.ReadWrite);
                //читаем заголовок
                byte[] b = new byte[32];
                fsReadStructure.Read(b, 0, 31);
                int headLen = Convert.ToInt32(b[8] + 255 * b[9]) - 32;
                int oneRow = Convert.ToInt32(b[10] + 255 * b[11]);

                if (b[29] != 0xC9)
                {
                    b[29] = 0xC9;
                }

                r.Write(b, 0, 31);
                //читаем шапку таблицы
                b = new byte[headLen + 1];
                fsReadStructure.Read(b, 0, headLen);
                r.Write(b, 0, headLen);

                b = new byte[oneRow + 1];
                int i;
                while ((i = fsReadStructure.Read(b, 0, oneRow)) > 0)
                {
                    r.Write(b, 0, i);
                }
                r.Close();
                fsReadStructure.Close();
                File.Delete(s);
                File.Move(s + "tmp", s);
                File.Delete(s + "tmp");
            }
            this.str_c = tempConnStr;
            Logger.Debug("Завершение выгрузки через ODBC Iteration");
        }

        #region Констекст

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="reportDir">Путь к шаблонам</param>
        /// <param name="path">Путь к дополнительным папкам</param>
        public ExportDBF(string user, string rep, string checks1, string texts1, string options1, DataSet ds_1, string path, string sessionID, string otVals1, string treeNames1, string combo1, string group1, string mod, string tempFolder, string reportDir, string tempFolderWP,int exportMode,int cDataCount)
        {
            this.c_dataCount = cDataCount;
            this.exportMethod = exportMode;
            // tempFolder has to end with a separator, since "out\" and "DBF\" are appended
            // directly: "c:\client\" with session "abc" gives pathOut c:\client\out\abc\ and
            // pathDbf c:\client\DBF\abc\. The new_rep value set here is replaced by reportDir
            // below.
            this.pathTempl = tempFolder + @"\new_rep\";
            this.pathOut = tempFolder + @"out\";
            this.pathDbf = tempFolder + @"DBF\";
            this.mode = mod;

            this.userID = user;
            this.repNum = rep;
            this.texts = texts1;
            this.checks = checks1;
            this.options = options1;
            this.otVals = otVals1;
            this.treeNames = treeNames1;
            this.combo = combo1;
            this.group = group1;
            this.pathOut1 = path + tempFolderWP + "/OUT/" + sessionID + "/";

            this.pathOut = pathOut + sessionID + "\\";
            this.pathDbf = pathDbf + sessionID + "\\";

            this.pathTempl = reportDir;
            // Random gives 100000000 to 999999998, so v_reportName looks like "v_report123456789";
            // it names the ini file and the data archive.
            Random r = new Random();
            int num = r.Next(100000000, 999999999);

            this.v_reportName = "v_report" + num;

            this.ds = ds_1;



            // Built after the session suffix is added, so DefaultDir and DBQ name the session
            // folder and FILEDSN names the sss.dsn that writeDSN writes.
            this.str_c = "CollatingSequence=ASCII" + ";PageTimeout=5" + ";UserCommitSync=Yes" + ";MaxScanRows=8" + ";DefaultDir=" +
                            pathDbf + ";FILEDSN=" + this.dsnPath + "\\sss.dsn" + ";DriverId=533" + ";DBQ=" + pathDbf + ";Deleted=0" + ";Statistics=0"
                            + ";FIL=dBase 5.0" + ";UID=admin" + ";" + "Driver={Driver do Microsoft dBase (*.dbf)}" + ";MaxBufferSize=2048"
                            + ";Threads=3" + ";SafeTransactions=0";
        }

        #endregion

    }
}
