/*
 * Stores the program's settings and file lists as line-based text files, each named by
 * baseDirectory followed by a fixed file name. Each setting and list has a user copy, which the
 * main screen edits, and a system copy; there is also a broken-file list. Paths are rebuilt on
 * every access, so setBaseDirectory takes effect for all later loads and saves. Settings are
 * written and read by position. Three secret fields pass through Windows DPAPI, so only the same
 * Windows user account can read them back.
 */
using System;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using jp.co.privaza.brivivia.whenidie.entity;

namespace jp.co.privaza.brivivia.whenidie.control
{
	/// <summary>
	/// データ管理をするクラス。
	/// ユーザ用ファイルはメイン画面が編集し、システム用ファイルは /whenidie 起動時に読む。
	/// </summary>
	public class DataManager
	{
		/// <summary>
		/// Prefixed as is, with no separator added: "C:\data\" gives "C:\data\UserSetting.dat".
		/// With the empty default, each name resolves against the current directory.
		/// </summary>
		private static string baseDirectory = "";
		
		public static string FilePathName_UserSetting
		{
			get { return baseDirectory + "UserSetting.dat"; }
		}
		public static string SystemFilePathName_UserSetting
		{
			get { return baseDirectory + "SystemUserSetting.dat"; }
		}
		public static string FilePathName_TargetFileList
		{
			get { return baseDirectory + "TargetFileList.dat"; }
		}
		public static string SystemFilePathName_TargetFileList
		{
			get { return baseDirectory + "SystemTargetFileList.dat"; }
		}
		public static string FilePathName_BrokenFileList
		{
			get { return baseDirectory + "BrokenFileList.dat"; }
		}
		
		/// <summary>
		/// データファイルを置くディレクトリ(ファイル名の前に付ける文字列)を設定する。
		/// </summary>
		public static void setBaseDirectory( string directory )
		{
			baseDirectory = directory;
		}
		
		public static UserSetting loadUserSetting()
		{
			return readUserSetting( FilePathName_UserSetting );
		}
		
		public static void saveUserSetting( UserSetting data )
		{
			writeUserSetting( data, FilePathName_UserSetting );
		}
		
		public static UserSetting loadSystemUserSetting()
		{
			return readUserSetting( SystemFilePathName_UserSetting );
		}
		
		public static void saveSystemUserSetting( UserSetting data )
		{
			writeUserSetting( data, SystemFilePathName_UserSetting );
		}
		
		public static void loadTargetFileList( ArrayList list )
		{
			readFileList( list, FilePathName_TargetFileList );
		}
		
		public static void saveTargetFileList( ArrayList list, UserSetting data )
		{
			writeFileList( list, FilePathName_TargetFileList );
		}
		
		public static void loadSystemTargetFileList( ArrayList list )
		{
			readFileList( list, SystemFilePathName_TargetFileList );
		}
		
		public static void saveSystemTargetFileList( ArrayList list )
		{
			writeFileList( list, SystemFilePathName_TargetFileList );
		}
		
		/// <summary>
		/// 対処済みファイル一覧(消去の対象から除外する)
		/// </summary>
		public static void loadBrokenFileList( ArrayList list )
		{
			readFileList( list, FilePathName_BrokenFileList );
		}
		
		public static void saveBrokenFileList( ArrayList list )
		{
			writeFileList( list, FilePathName_BrokenFileList );
		}
		
		/// <summary>
		/// ユーザー設定を1行に1項目で書き出す。
		/// パスワード・答え・暗号化キーは、このユーザーだけが戻せるように保護して書く。
		/// </summary>
		private static void writeUserSetting( UserSetting data, string fileName )
		{
			// The line order here is the file format. readUserSetting reads the same eleven lines
			// by index, so a field added or moved must change both methods together.
			File.WriteAllLines( fileName, new string[] {
				data.DeleteAlgorithmString(),
				data.EnableDeleteString(),
				data.ExecuteFile,
				data.EnableSettingPassword ? "1" : "0",
				protect( data.SettingPassword ),
				data.EnableOpenSesamiString(),
				data.Question,
				protect( data.Answer ),
				data.ProcessPriority.ToString(),
				protect( data.EncryptionKey ),
				data.PlainFileName } );
		}
		
		/// <summary>
		/// ユーザー設定を読み込む。ファイルがなければ null を返す。
		/// </summary>
		private static UserSetting readUserSetting( string fileName )
		{
			// Only a missing file yields null. A file with fewer than eleven lines throws
			// IndexOutOfRangeException further down.
			if ( ! File.Exists( fileName ) )
			{
				return null;
			}
			string[] lines = File.ReadAllLines( fileName );
			UserSetting instance = new UserSetting();
			instance.DeleteAlgorithm = int.Parse( lines[0] );
			instance.EnableDelete = "1".Equals( lines[1] );
			instance.ExecuteFile = lines[2];
			instance.EnableSettingPassword = "1".Equals( lines[3] );
			// Unprotect throws when the file was written under another Windows user account or the
			// line is not valid Base64.
			instance.SettingPassword = unprotect( lines[4] );
			instance.EnableOpenSesami = "1".Equals( lines[5] );
			instance.Question = lines[6];
			instance.Answer = unprotect( lines[7] );
			instance.ProcessPriority = int.Parse( lines[8] );
			instance.EncryptionKey = unprotect( lines[9] );
			instance.PlainFileName = lines[10];
			return instance;
		}
		
		private static string protect( string text )
		{
			// A null text is stored as an empty string, so a null field comes back as "" after a
			// save and load.
			return Convert.ToBase64String( ProtectedData.Protect(
					Encoding.UTF8.GetBytes( text ?? "" ), null, DataProtectionScope.CurrentUser ) );
		}
		
		private static string unprotect( string line )
		{
			return Encoding.UTF8.GetString( ProtectedData.Unprotect(
					Convert.FromBase64String( line ), null, DataProtectionScope.CurrentUser ) );
		}
		
		private static void readFileList( ArrayList list, string fileName )
		{
			if ( File.Exists( fileName ) )
			{
				// Appends to whatever the list already holds; a missing file leaves the list
				// unchanged.
				list.AddRange( File.ReadAllLines( fileName ) );
			}
		}
		
		private static void writeFileList( ArrayList list, string fileName )
		{
			// Every element must be a string, or ToArray throws InvalidCastException. The file is
			// replaced, not appended to.
			File.WriteAllLines( fileName, ( string[] )list.ToArray( typeof( string ) ) );
		}
	}
}
