using System;
using System.IO;
using System.IO.Compression;
using System.Text.RegularExpressions;

namespace WebBudget
{
	/// <summary>
	/// Packs files of a folder into a zip archive.
	/// </summary>
	public class Zipper
	{
		/// <summary>
		/// Packs into zipPath (made anew) every file of dir whose name matches the regular
		/// expression fileFilter, ignoring case as Windows file names do. With recurse the
		/// subfolders are searched too and their files keep their path relative to dir.
		/// </summary>
		public static void compress(string zipPath,string dir,bool recurse,string fileFilter)
		{
			Regex filter=new Regex(fileFilter,RegexOptions.IgnoreCase);
			string[] files=Directory.GetFiles(dir,"*",recurse?SearchOption.AllDirectories:SearchOption.TopDirectoryOnly);
			using(ZipArchive zip=new ZipArchive(File.Create(zipPath),ZipArchiveMode.Create))
			{
				foreach(string file in files)
				{
					if(!filter.IsMatch(Path.GetFileName(file))) continue;
					string entryName=file.Substring(dir.Length).TrimStart(Path.DirectorySeparatorChar,Path.AltDirectorySeparatorChar);
					zip.CreateEntryFromFile(file,entryName.Replace(Path.DirectorySeparatorChar,'/'));
				}
			}
		}
	}
}
