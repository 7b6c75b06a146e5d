/*
 * Fills MainForm's private controls through reflection, calls its save click handler directly,
 * then checks through DataManager that the user settings and target file list were stored and that
 * the enciphered message decrypts with the saved key. The enciphered file is written next to the
 * application rather than in the temporary directory, so it is removed in a finally block.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Xunit;
using jp.co.privaza.brivivia.whenidie.cipher;
using jp.co.privaza.brivivia.whenidie.control;
using jp.co.privaza.brivivia.whenidie.entity;
using jp.co.privaza.brivivia.whenidie.forms;
using jp.co.privaza.brivivia.whenidie.util;

namespace whenidie.Tests
{
	public class MainFormTests
	{
		/// <summary>
		/// Reads a private instance field by name; a misspelt name makes GetField return null and
		/// the call throw.
		/// </summary>
		private static T control<T>( Form form, string name )
		{
			return ( T )form.GetType().GetField( name, BindingFlags.NonPublic | BindingFlags.Instance ).GetValue( form );
		}
		
		[Fact]
		public void saveSetsUpTheWhenidieStart()
		{
			// Created before the form so DataManager already uses the temporary directory when
			// saving.
			using ( TestDirectory dir = new TestDirectory() )
			{
				string message = dir.file( "遺言.txt", "みんな、ありがとう。" );
				string target1 = dir.file( "a.txt", "a" );
				string target2 = dir.file( "b.txt", "b" );
				string encipherFileName = Application.StartupPath + @"\" + Settings.encipherFileName;
				try
				{
					using ( MainForm form = new MainForm() )
					{
						control<TextBox>( form, "txtExecuteFile" ).Text = message;
						// Combo index 3 is expected to be stored as DeleteAlgorithm 4.
						control<ComboBox>( form, "cmbDeleteAlgorithm" ).SelectedIndex = 3;
						control<CheckBox>( form, "chkEnableOpenSesami" ).Checked = true;
						control<TextBox>( form, "txtQuestion" ).Text = "最初の猫の名前は?";
						control<TextBox>( form, "txtAnswer" ).Text = "たま";
						control<ListBox>( form, "lstTargetFiles" ).Items.AddRange( new object[] { target1, target2 } );
						// The handler runs with a null sender and without showing the form.
						form.GetType().GetMethod( "btnSave_Click", BindingFlags.NonPublic | BindingFlags.Instance )
							.Invoke( form, new object[] { null, EventArgs.Empty } );
					}
					
					// Read back from storage after the form is disposed.
					UserSetting setting = DataManager.loadSystemUserSetting();
					Assert.Equal( 4, setting.DeleteAlgorithm );
					Assert.True( setting.EnableOpenSesami );
					Assert.Equal( "たま", setting.Answer );
					// Only the file name is kept, not the full path.
					Assert.Equal( "遺言.txt", setting.PlainFileName );
					ArrayList target = new ArrayList();
					DataManager.loadSystemTargetFileList( target );
					Assert.Equal( new object[] { target1, target2 }, target.ToArray() );
					
					string deciphered = Path.Combine( dir.Path, "out.txt" );
					// FileCipher.cipher with the stored key is expected to restore the original
					// message text.
					Assert.True( FileCipher.cipher( encipherFileName, deciphered,
							Encoding.UTF8.GetBytes( setting.EncryptionKey ) ) );
					Assert.Equal( "みんな、ありがとう。", File.ReadAllText( deciphered ) );
				}
				finally
				{
					File.Delete( encipherFileName );
				}
			}
		}
	}
}
