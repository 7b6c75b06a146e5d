/*
 * Two tests of DataManager's files. One seeds three files in a temporary current directory and
 * runs the non-public static convertOldSettings found by reflection. It then checks that the data
 * reaches both setting copies and all three lists, and that the seed files are removed. The other
 * round-trips a fully populated UserSetting through the system settings file.
 */
using System.Collections;
using System.IO;
using System.Reflection;
using Xunit;
using jp.co.privaza.brivivia.whenidie.control;
using jp.co.privaza.brivivia.whenidie.entity;

namespace whenidie.Tests
{
	public class DataManagerTests
	{
		[Fact]
		public void startMovesVersion12Data()
		{
			using ( TestDirectory dir = new TestDirectory() )
			{
				// DataManager's names resolve against the current directory while baseDirectory is
				// empty. The finally block restores the directory even when an assertion fails.
				string current = Directory.GetCurrentDirectory();
				Directory.SetCurrentDirectory( dir.Path );
				try
				{
					// バージョン 1.2 の形式(OldDataManager)
					dir.file( "userSetting.bin", "3\nmessage.txt\n" );
					dir.file( "targetFileList.bin", "a.txt\nb.txt\n" );
					dir.file( "breakedFileList.bin", "b.txt\n" );
					
					// Assembly.GetType and GetMethod return null when nothing matches, so a
					// renamed type or method fails here with NullReferenceException.
					typeof( DataManager ).Assembly.GetType( "jp.co.privaza.whenidie.Program" )
						.GetMethod( "convertOldSettings", BindingFlags.NonPublic | BindingFlags.Static )
						.Invoke( null, null );
					
					UserSetting user = DataManager.loadUserSetting();
					UserSetting system = DataManager.loadSystemUserSetting();
					Assert.Equal( 3, user.DeleteAlgorithm );
					Assert.Equal( "message.txt", system.ExecuteFile );
					ArrayList target = new ArrayList();
					DataManager.loadSystemTargetFileList( target );
					// The seeded target list must appear in both the system copy and the user
					// copy.
					Assert.Equal( new object[] { "a.txt", "b.txt" }, target.ToArray() );
					target.Clear();
					DataManager.loadTargetFileList( target );
					Assert.Equal( new object[] { "a.txt", "b.txt" }, target.ToArray() );
					ArrayList broken = new ArrayList();
					DataManager.loadBrokenFileList( broken );
					Assert.Equal( new object[] { "b.txt" }, broken.ToArray() );
					
					Assert.False( File.Exists( "userSetting.bin" ) );
					Assert.False( File.Exists( "targetFileList.bin" ) );
					Assert.False( File.Exists( "breakedFileList.bin" ) );
				}
				finally
				{
					Directory.SetCurrentDirectory( current );
				}
			}
		}
		
		[Fact]
		public void systemUserSettingComesBackWithEveryField()
		{
			using ( TestDirectory dir = new TestDirectory() )
			{
				// The system file must not exist yet, since a missing file is the only case in
				// which the loader returns null.
				Assert.Null( DataManager.loadSystemUserSetting() );
				
				UserSetting saved = new UserSetting();
				saved.DeleteAlgorithm = 4;
				saved.EnableDelete = false;
				saved.ExecuteFile = "/home/user/遺言.txt";
				saved.EnableSettingPassword = true;
				saved.SettingPassword = "合言葉";
				saved.EnableOpenSesami = true;
				saved.Question = "最初の猫の名前は?";
				saved.Answer = "たま";
				saved.ProcessPriority = 2;
				saved.EncryptionKey = "暗号化キー";
				saved.PlainFileName = "遺言.txt";
				DataManager.saveSystemUserSetting( saved );
				
				// パスワード・答え・暗号化キーはそのままの形でファイルに残らない
				string written = File.ReadAllText( DataManager.SystemFilePathName_UserSetting );
				// Each of the three values is written as Base64 of DPAPI output, so none of the
				// plain strings can appear in the raw text.
				Assert.DoesNotContain( "合言葉", written );
				Assert.DoesNotContain( "たま", written );
				Assert.DoesNotContain( "暗号化キー", written );
				
				UserSetting loaded = DataManager.loadSystemUserSetting();
				// Compares every public property with Equals after boxing, so ints, bools and
				// strings all compare by value.
				foreach ( PropertyInfo property in typeof( UserSetting ).GetProperties() )
				{
					Assert.Equal( property.GetValue( saved ), property.GetValue( loaded ) );
				}
			}
		}
	}
}
