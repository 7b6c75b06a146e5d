/*
 * Entry point that picks a window from the command line. First it sets the DataManager base folder
 * to the program's folder. It then moves the user settings, target list and broken-file list from
 * the old storage into the current one. With no argument it opens MainForm. With "/whenidie" it
 * opens WarningForm only when both the system user settings file and the encrypted message file
 * exist, and otherwise shows an error. With any other first argument nothing is shown and Main
 * returns.
 */
using System;
using System.Windows.Forms;
using System.IO;
using jp.co.privaza.brivivia.whenidie.entity;
using jp.co.privaza.brivivia.whenidie.forms;
using jp.co.privaza.brivivia.whenidie.control;
using jp.co.privaza.brivivia.whenidie.util;

namespace jp.co.privaza.whenidie
{
	static class Program
	{
		/// <summary>
		/// アプリケーションのメイン エントリ ポイントです。
		/// </summary>
		[STAThread]
		static void Main( string[] args )
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault( false );
			
			// Called first, before any DataManager path or save below is used.
			DataManager.setBaseDirectory( Application.StartupPath + @"\" );
			convertOldSettings();
			
			if ( args.Length == 0 )
			{
				// 引数なしならアプリケーション本体を起動
				Application.Run( new MainForm() );
			}
			else if ( args[0].Equals( "/whenidie" ) )
			{
				string encipherFileName = Application.StartupPath + @"\" + Settings.encipherFileName;
				if ( File.Exists( DataManager.SystemFilePathName_UserSetting ) && File.Exists( encipherFileName ) )
				{
					Application.Run( new WarningForm() );
				}
				else
				{
					string msg;
					msg = "申し訳ありません。暗号化されたメッセージファイルが見つかりませんでした。"
						+ Environment.NewLine
						+ "メッセージファイルは既に復号された可能性があります。"
						+ Environment.NewLine
						+ "復号されたメッセージファイルは、通常デスクトップ上に出力されます。";
					MessageBox.Show( msg, "メッセージファイルが見つかりません",
							MessageBoxButtons.OK, MessageBoxIcon.Error );
					// No message loop is running here, so Main simply returns after this.
					Application.Exit();
				}
			}
		}
		private static void convertOldSettings()
		{
		/**
		 * バージョン 1.2 のユーザ設定データの変換
		 * (移行済みのデータがあれば、旧ファイルが消せずに残っていても上書きしない)
		 */
			
			// 旧ユーザ設定情報の移行
			if ( File.Exists( OldDataManager.DefaultFilePathName_UserSetting )
				&& ! File.Exists( DataManager.FilePathName_UserSetting ) )
			{
				UserSetting userSetting = OldDataManager.loadUserSetting();
				DataManager.saveUserSetting( userSetting );
				// The migrated settings are passed to both the user save and the system save.
				DataManager.saveSystemUserSetting( userSetting );
				try
				{
					File.Delete( OldDataManager.DefaultFilePathName_UserSetting );
				}
				catch ( Exception )
				{}
			}
			
			// 旧対象ファイル一覧の移行
			if ( File.Exists( OldDataManager.DefaultFilePathName_TargetFileList )
				&& ! File.Exists( DataManager.FilePathName_TargetFileList ) )
			{
				System.Collections.ArrayList target = new System.Collections.ArrayList();
				OldDataManager.loadTargetFileList( target );
				// The target list is saved with a new default UserSetting, not with the migrated
				// one.
				DataManager.saveTargetFileList( target, new UserSetting() );
				DataManager.saveSystemTargetFileList( target );
				try
				{
					File.Delete( OldDataManager.DefaultFilePathName_TargetFileList );
				}
				catch ( Exception )
				{}
			}

			// 旧除外ファイル一覧の移行
			if ( File.Exists( OldDataManager.DefaultFilePathName_BreakedFileList )
				&& ! File.Exists( DataManager.FilePathName_BrokenFileList ) )
			{
				System.Collections.ArrayList broken = new System.Collections.ArrayList();
				OldDataManager.loadBreakedFileList( broken );
				DataManager.saveBrokenFileList( broken );
				try
				{
					File.Delete( OldDataManager.DefaultFilePathName_BreakedFileList );
				}
				catch ( Exception )
				{}
			}
		}
	}
}
