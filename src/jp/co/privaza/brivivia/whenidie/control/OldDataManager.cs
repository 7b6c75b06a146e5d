/*
 * Stores a user setting and two lists of file paths as plain text, one value per line, with static
 * load and save methods. Each overload without a file name passes the matching default name field
 * to the overload that takes one. List loaders append lines to an ArrayList the caller supplies,
 * and list savers overwrite the target file. Both lock on that list while touching it. The setting
 * file holds the delete-algorithm integer on its first line and the execute-file string on its
 * second.
 */
using System;
using System.Collections;
using System.IO;

using jp.co.privaza.brivivia.whenidie.entity;

using jp.co.privaza.brivivia.whenidie.control;

namespace jp.co.privaza.brivivia.whenidie.control
{
	/// <summary>
	/// 旧バージョンのデータ管理をするクラス。
	/// しかも再利用する部分だけ残しただけ。
	/// </summary>
	public class OldDataManager
	{		
		/// <summary>
		/// These are relative names, so they resolve against the process's current directory. They
		/// are public and writable, so changing one redirects every default overload. Despite the
		/// .bin extension, the content is text lines.
		/// </summary>
		public static string DefaultFilePathName_UserSetting = "userSetting.bin";
		public static string DefaultFilePathName_TargetFileList = "targetFileList.bin";
		public static string DefaultFilePathName_BreakedFileList = "breakedFileList.bin";

		/// <summary>
		/// ユーザー設定をデフォルトファイルからロードする。
		/// </summary>
		public static UserSetting loadUserSetting()
		{
			return loadUserSetting(DefaultFilePathName_UserSetting);
		}

		/// <summary>
		/// ユーザー設定を指定したファイルからロードする。
		/// </summary>
		/// <param name="fileName"></param>
		public static UserSetting loadUserSetting(string fileName)
		{
			// A missing file gives null. An existing but empty file gives a UserSetting that no
			// line has touched.
			if (!File.Exists(fileName))
			{
				return null;
			}

			UserSetting instance = null;
			
			FileStream fs = null;
			StreamReader sr = null;
			
			try
			{
				fs = File.OpenRead(fileName);
				sr = new StreamReader(fs);

				instance = new UserSetting();
	
				String eachLine = null;
				int lineNumber = 0;
				while ((eachLine = sr.ReadLine()) != null)
				{
					lineNumber++;

					if (lineNumber == 1)
					{
						// Only IOException is caught below, so a first line that is not an integer
						// makes int.Parse throw out of this method.
						instance.DeleteAlgorithm = int.Parse(eachLine);
					}		
					else if(lineNumber == 2)
					{
						instance.ExecuteFile = eachLine;
					}
				}
			}
			catch (IOException e)
			{
				Console.WriteLine("Error!! " + e.Message);
			}
			
			if (sr != null) sr.Close();
			
			// If an IOException occurs after the UserSetting is created, the partly filled
			// instance is returned rather than null.
			return instance;
		}

		/// <summary>
		/// ユーザー設定をデフォルトファイルに書き出す
		/// </summary>
		/// <param name="data"></param>
		public static void saveUserSetting(UserSetting data)
		{
			saveUserSetting(data, DefaultFilePathName_UserSetting);
		}

		/// <summary>
		/// ユーザー設定を指定したファイルに書き出す。
		/// </summary>
		/// <param name="data"></param>
		/// <param name="fileName"></param>
		public static void saveUserSetting(UserSetting data, String fileName)
		{
			System.Console.WriteLine("ユーザー設定の保存 = " + fileName);

			FileStream fs = null;
			StreamWriter sw = null;
			
			try
			{
				// File.Create replaces any existing file, so the previous settings are lost even
				// if writing fails later.
				fs = File.Create(fileName);
				sw = new StreamWriter(fs);	
				
				// The integer is written as decimal text, which is the form int.Parse expects when
				// loadUserSetting reads it back.
				sw.WriteLine(data.DeleteAlgorithm);	
				sw.WriteLine(data.ExecuteFile);		
				
				System.Console.WriteLine(data.DeleteAlgorithm);	
				System.Console.WriteLine(data.ExecuteFile);	
			}
			catch (IOException e)
			{
				Console.WriteLine("create Error!!" + e.Message);
			}
			
			if (sw != null)
			{
				sw.Flush();
				sw.Close();
			}

		}

		/// <summary>
		/// 対象ファイル一覧をデフォルトファイルから読み込む
		/// </summary>
		/// <param name="list"></param>
		public static void loadTargetFileList(ArrayList list)
		{
			loadTargetFileList(list, DefaultFilePathName_TargetFileList);
		}

		/// <summary>
		/// 対象ファイル一覧を指定したファイルから読み込む。
		/// </summary>
		/// <param name="list"></param>
		/// <param name="fileName"></param>
		public static void loadTargetFileList(ArrayList list, string fileName)
		{
			// Nothing is cleared, so loading into a non-empty list, or loading twice, adds
			// duplicate entries.
			if (list == null || !File.Exists(fileName))
			{
				return;
			}
			FileStream fs = File.OpenRead(fileName);
			StreamReader sr = new StreamReader(fs);
			
			// Locking the list itself only coordinates with other code that also locks this same
			// list instance.
			lock (list)
			{
				string eachLine = null;
				while((eachLine = sr.ReadLine()) != null)
				{
					list.Add(eachLine);
				}
			}
			sr.Close();
		}

		/// <summary>
		/// 対象ファイル一覧をデフォルトファイルに書き出す。
		/// </summary>
		/// <param name="list"></param>
		public static void saveTargetFileList(ArrayList list)
		{
			saveTargetFileList(list, DefaultFilePathName_TargetFileList);
		}

		/// <summary>
		/// 対象ファイル一覧を指定したファイルに書き出す。
		/// </summary>
		/// <param name="list"></param>
		/// <param name="fileName"></param>
		public static void saveTargetFileList(ArrayList list, String fileName)
		{
			if (list == null)
			{
				return;
			}

			FileStream fs = File.Create(fileName);
			StreamWriter sw = new StreamWriter(fs);				

			lock (list)
			{
				// Each element is cast to string, so a non-string item throws an
				// InvalidCastException.
				foreach (string fPath in list)
				{
					sw.WriteLine(fPath);
				}
			}

			sw.Flush();
			sw.Close();
		}

		/// <summary>
		/// 対処済みファイル一覧をデフォルトファイルに書き出す。
		/// </summary>
		/// <param name="list"></param>
		public static void saveBreakedFileList(ArrayList list)
		{
			saveBreakedFileList(list, DefaultFilePathName_BreakedFileList);
		}

		/// <summary>
		/// 対処済みファイル一覧を指定したファイルに書き出す。
		/// </summary>
		/// <param name="list"></param>
		/// <param name="fileName"></param>
		public static void saveBreakedFileList(ArrayList list, String fileName)
		{
			if (list == null)
			{
				return;
			}

			// This is written in the same one-path-per-line format that loadBreakedFileList reads
			// back.
			FileStream fs = File.Create(fileName);
			StreamWriter sw = new StreamWriter(fs);				

			lock (list)
			{
				foreach (string fPath in list)
				{
					sw.WriteLine(fPath);
				}
			}

			sw.Flush();
			sw.Close();
		}

		/// <summary>
		/// 対処済みファイル一覧をデフォルトファイルから読み出す。
		/// </summary>
		/// <param name="list"></param>
		public static void loadBreakedFileList(ArrayList list)
		{
			loadBreakedFileList(list, DefaultFilePathName_BreakedFileList);
		}

		/// <summary>
		/// 対処済みファイル一覧を指定したファイルから読み出す。
		/// </summary>
		/// <param name="list"></param>
		/// <param name="fileName"></param>
		public static void loadBreakedFileList(ArrayList list, string fileName)
		{
			if (list == null || !File.Exists(fileName))
			{
				return;
			}
			FileStream fs = File.OpenRead(fileName);
			StreamReader sr = new StreamReader(fs);		
			
			// The locking and appending here work the same way as in loadTargetFileList.
			lock (list)
			{
				string eachLine = null;
				while((eachLine = sr.ReadLine()) != null)
				{
					list.Add(eachLine);
				}
			}
			sr.Close();
		}
	}
}
