/*
 * Main settings screen. The constructor loads the saved user settings and target list into the
 * controls, falling back to a new UserSetting when no file exists. On load it can demand the
 * setting password through OpenSesamiForm and close the form if the password is not given. Saving
 * copies the controls back into the same UserSetting and encrypts the chosen message file to
 * message.dat beside the executable. Only after that does it write the user and system copies, so
 * a missing message file leaves every saved file as it was.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Windows.Forms;
using jp.co.privaza.brivivia.whenidie.cipher;
using jp.co.privaza.brivivia.whenidie.entity;
using jp.co.privaza.brivivia.whenidie.util;
using jp.co.privaza.brivivia.whenidie.control;

namespace jp.co.privaza.brivivia.whenidie.forms
{
	/// <summary>
	/// メッセージと対象ファイルを設定するメイン画面
	/// </summary>
	public class MainForm : Form
	{
		/// <summary>
		/// Full path of the encrypted message: Settings.encipherFileName joined to the executable's
		/// folder.
		/// </summary>
		string encipherFileName
			= Application.StartupPath + @"\" + Settings.encipherFileName;
		
		/// <summary>
		/// Kept for the form's lifetime, so a key generated on one save is reused by later saves.
		/// </summary>
		private UserSetting userSettings;
		
		private System.Windows.Forms.Label lblExecuteFile;
		private System.Windows.Forms.TextBox txtExecuteFile;
		private System.Windows.Forms.Button btnExecuteFile;
		private System.Windows.Forms.Label lblDeleteAlgorithm;
		private System.Windows.Forms.ComboBox cmbDeleteAlgorithm;
		private System.Windows.Forms.CheckBox chkEnableDelete;
		private System.Windows.Forms.Label lblProcessPriority;
		private System.Windows.Forms.ComboBox cmbProcessPriority;
		private System.Windows.Forms.CheckBox chkEnableOpenSesami;
		private System.Windows.Forms.Label lblQuestion;
		private System.Windows.Forms.TextBox txtQuestion;
		private System.Windows.Forms.Label lblAnswer;
		private System.Windows.Forms.TextBox txtAnswer;
		private System.Windows.Forms.CheckBox chkEnableSettingPassword;
		private System.Windows.Forms.TextBox txtSettingPassword;
		private System.Windows.Forms.Label lblTargetFiles;
		private System.Windows.Forms.ListBox lstTargetFiles;
		private System.Windows.Forms.Button btnAdd;
		private System.Windows.Forms.Button btnRemove;
		private System.Windows.Forms.Button btnSave;
		
		public MainForm()
		{
			InitializeComponent();
			// ユーザ設定内容と対象ファイル一覧の読み込み
			userSettings = DataManager.loadUserSetting();
			if ( userSettings == null )
			{
				userSettings = new UserSetting();
			}
			ArrayList targetFileList = new ArrayList();
			DataManager.loadTargetFileList( targetFileList );
			
			txtExecuteFile.Text = userSettings.ExecuteFile;
			// Stored algorithms count from 1 while combo indices count from 0: a stored 3 selects
			// index 2, "Overrides". btnSave_Click adds the 1 back.
			cmbDeleteAlgorithm.SelectedIndex = userSettings.DeleteAlgorithm - 1;
			chkEnableDelete.Checked = userSettings.EnableDelete;
			// Priority is stored as the combo index itself, 0 to 2, with no offset.
			cmbProcessPriority.SelectedIndex = userSettings.ProcessPriority;
			chkEnableOpenSesami.Checked = userSettings.EnableOpenSesami;
			txtQuestion.Text = userSettings.Question;
			txtAnswer.Text = userSettings.Answer;
			chkEnableSettingPassword.Checked = userSettings.EnableSettingPassword;
			txtSettingPassword.Text = userSettings.SettingPassword;
			lstTargetFiles.Items.AddRange( targetFileList.ToArray() );
		}
		
		void MainForm_Load( object sender, EventArgs e )
		{
			if ( userSettings.EnableSettingPassword )
			{
				// The question dialog is reused as a password prompt. A throwaway UserSetting
				// carries only the prompt text, since setUserSettings reads nothing but Question.
				UserSetting prompt = new UserSetting();
				prompt.Question = "設定パスワードを入力してください。";
				OpenSesamiForm openSesami = new OpenSesamiForm();
				openSesami.setUserSettings( prompt );
				// Cancel, closing the dialog, or any text not exactly equal (ordinal,
				// case-sensitive) to the stored password closes the main form.
				if ( openSesami.ShowDialog() != DialogResult.OK
					|| ! openSesami.getAnswer().Equals( userSettings.SettingPassword ) )
				{
					// パスワードが違えば設定を表示せずに終了
					Close();
				}
				openSesami.Dispose();
			}
		}
		
		private string selectFile()
		{
			OpenFileDialog dialog = new OpenFileDialog();
			// Returns null when the user cancels, and both callers then leave their field or list
			// unchanged.
			if ( dialog.ShowDialog() == DialogResult.OK )
			{
				return dialog.FileName;
			}
			return null;
		}
		
		void btnExecuteFile_Click( object sender, EventArgs e )
		{
			string fileName = selectFile();
			if ( fileName != null )
			{
				txtExecuteFile.Text = fileName;
			}
		}
		
		void btnAdd_Click( object sender, EventArgs e )
		{
			string fileName = selectFile();
			if ( fileName != null )
			{
				lstTargetFiles.Items.Add( fileName );
			}
		}
		
		void btnRemove_Click( object sender, EventArgs e )
		{
			if ( lstTargetFiles.SelectedIndex >= 0 )
			{
				// Does nothing when no item is selected (SelectedIndex is -1).
				lstTargetFiles.Items.RemoveAt( lstTargetFiles.SelectedIndex );
			}
		}
		
		void btnSave_Click( object sender, EventArgs e )
		{
			userSettings.ExecuteFile = txtExecuteFile.Text;
			userSettings.DeleteAlgorithm = cmbDeleteAlgorithm.SelectedIndex + 1;
			userSettings.EnableDelete = chkEnableDelete.Checked;
			userSettings.ProcessPriority = cmbProcessPriority.SelectedIndex;
			userSettings.EnableOpenSesami = chkEnableOpenSesami.Checked;
			userSettings.Question = txtQuestion.Text;
			userSettings.Answer = txtAnswer.Text;
			userSettings.EnableSettingPassword = chkEnableSettingPassword.Checked;
			userSettings.SettingPassword = txtSettingPassword.Text;
			// A key is created only when none exists. Later saves keep it, so message.dat and the
			// stored key stay in step.
			if ( String.IsNullOrEmpty( userSettings.EncryptionKey ) )
			{
				// 暗号化キーは利用者が知る必要はない(/whenidie 起動時にシステム設定から読む)
				userSettings.EncryptionKey = Guid.NewGuid().ToString();
			}
			// Keeps only the name part: "C:\docs\letter.txt" gives "letter.txt".
			userSettings.PlainFileName = Path.GetFileName( userSettings.ExecuteFile );
			
			// メッセージファイルを暗号化して whenidie.exe の隣に置く
			if ( ! FileCipher.cipher( userSettings.ExecuteFile, encipherFileName,
					( new UTF8Encoding() ).GetBytes( userSettings.EncryptionKey ) ) )
			{
				// Reached when FileCipher.cipher returns false, which happens for a missing
				// message file. Returning here skips every save below.
				MessageBox.Show( "メッセージファイル[ " + userSettings.ExecuteFile + " ]が見つかりませんでした",
						"エラー", MessageBoxButtons.OK, MessageBoxIcon.Error );
				return;
			}
			
			// Snapshot of the list box items; both target-list files receive the same entries.
			ArrayList targetFileList = new ArrayList( lstTargetFiles.Items );
			DataManager.saveUserSetting( userSettings );
			// The system copies get identical data, and the system target list is the one
			// DeleteProcess reads.
			DataManager.saveSystemUserSetting( userSettings );
			DataManager.saveTargetFileList( targetFileList, userSettings );
			DataManager.saveSystemTargetFileList( targetFileList );
		}
		
		private void InitializeComponent()
		{
			this.lblExecuteFile = new System.Windows.Forms.Label();
			this.txtExecuteFile = new System.Windows.Forms.TextBox();
			this.btnExecuteFile = new System.Windows.Forms.Button();
			this.lblDeleteAlgorithm = new System.Windows.Forms.Label();
			this.cmbDeleteAlgorithm = new System.Windows.Forms.ComboBox();
			this.chkEnableDelete = new System.Windows.Forms.CheckBox();
			this.lblProcessPriority = new System.Windows.Forms.Label();
			this.cmbProcessPriority = new System.Windows.Forms.ComboBox();
			this.chkEnableOpenSesami = new System.Windows.Forms.CheckBox();
			this.lblQuestion = new System.Windows.Forms.Label();
			this.txtQuestion = new System.Windows.Forms.TextBox();
			this.lblAnswer = new System.Windows.Forms.Label();
			this.txtAnswer = new System.Windows.Forms.TextBox();
			this.chkEnableSettingPassword = new System.Windows.Forms.CheckBox();
			this.txtSettingPassword = new System.Windows.Forms.TextBox();
			this.lblTargetFiles = new System.Windows.Forms.Label();
			this.lstTargetFiles = new System.Windows.Forms.ListBox();
			this.btnAdd = new System.Windows.Forms.Button();
			this.btnRemove = new System.Windows.Forms.Button();
			this.btnSave = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblExecuteFile
			// 
			this.lblExecuteFile.AutoSize = true;
			this.lblExecuteFile.Location = new System.Drawing.Point( 12, 15 );
			this.lblExecuteFile.Name = "lblExecuteFile";
			this.lblExecuteFile.Text = "メッセージファイル";
			// 
			// txtExecuteFile
			// 
			this.txtExecuteFile.Location = new System.Drawing.Point( 130, 12 );
			this.txtExecuteFile.Name = "txtExecuteFile";
			this.txtExecuteFile.Size = new System.Drawing.Size( 200, 19 );
			this.txtExecuteFile.TabIndex = 0;
			// 
			// btnExecuteFile
			// 
			this.btnExecuteFile.Location = new System.Drawing.Point( 336, 10 );
			this.btnExecuteFile.Name = "btnExecuteFile";
			this.btnExecuteFile.Size = new System.Drawing.Size( 75, 23 );
			this.btnExecuteFile.TabIndex = 1;
			this.btnExecuteFile.Text = "参照...";
			this.btnExecuteFile.Click += new System.EventHandler( this.btnExecuteFile_Click );
			// 
			// lblDeleteAlgorithm
			// 
			this.lblDeleteAlgorithm.AutoSize = true;
			this.lblDeleteAlgorithm.Location = new System.Drawing.Point( 12, 44 );
			this.lblDeleteAlgorithm.Name = "lblDeleteAlgorithm";
			this.lblDeleteAlgorithm.Text = "消去方式";
			// 
			// cmbDeleteAlgorithm
			// 
			this.cmbDeleteAlgorithm.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbDeleteAlgorithm.Items.AddRange( new object[] { "標準", "Break", "Overrides", "NSA標準" } );
			this.cmbDeleteAlgorithm.Location = new System.Drawing.Point( 130, 41 );
			this.cmbDeleteAlgorithm.Name = "cmbDeleteAlgorithm";
			this.cmbDeleteAlgorithm.Size = new System.Drawing.Size( 120, 20 );
			this.cmbDeleteAlgorithm.TabIndex = 2;
			// 
			// chkEnableDelete
			// 
			this.chkEnableDelete.AutoSize = true;
			this.chkEnableDelete.Location = new System.Drawing.Point( 262, 43 );
			this.chkEnableDelete.Name = "chkEnableDelete";
			this.chkEnableDelete.TabIndex = 3;
			this.chkEnableDelete.Text = "ファイルを消去する";
			// 
			// lblProcessPriority
			// 
			this.lblProcessPriority.AutoSize = true;
			this.lblProcessPriority.Location = new System.Drawing.Point( 12, 72 );
			this.lblProcessPriority.Name = "lblProcessPriority";
			this.lblProcessPriority.Text = "処理の優先度";
			// 
			// cmbProcessPriority
			// 
			this.cmbProcessPriority.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbProcessPriority.Items.AddRange( new object[] { "低い", "通常", "高い" } );
			this.cmbProcessPriority.Location = new System.Drawing.Point( 130, 69 );
			this.cmbProcessPriority.Name = "cmbProcessPriority";
			this.cmbProcessPriority.Size = new System.Drawing.Size( 120, 20 );
			this.cmbProcessPriority.TabIndex = 4;
			// 
			// chkEnableOpenSesami
			// 
			this.chkEnableOpenSesami.AutoSize = true;
			this.chkEnableOpenSesami.Location = new System.Drawing.Point( 12, 99 );
			this.chkEnableOpenSesami.Name = "chkEnableOpenSesami";
			this.chkEnableOpenSesami.TabIndex = 5;
			this.chkEnableOpenSesami.Text = "秘密の質問を使う";
			// 
			// lblQuestion
			// 
			this.lblQuestion.AutoSize = true;
			this.lblQuestion.Location = new System.Drawing.Point( 30, 126 );
			this.lblQuestion.Name = "lblQuestion";
			this.lblQuestion.Text = "質問";
			// 
			// txtQuestion
			// 
			this.txtQuestion.Location = new System.Drawing.Point( 130, 123 );
			this.txtQuestion.Name = "txtQuestion";
			this.txtQuestion.Size = new System.Drawing.Size( 281, 19 );
			this.txtQuestion.TabIndex = 6;
			// 
			// lblAnswer
			// 
			this.lblAnswer.AutoSize = true;
			this.lblAnswer.Location = new System.Drawing.Point( 30, 151 );
			this.lblAnswer.Name = "lblAnswer";
			this.lblAnswer.Text = "答え";
			// 
			// txtAnswer
			// 
			this.txtAnswer.Location = new System.Drawing.Point( 130, 148 );
			this.txtAnswer.Name = "txtAnswer";
			this.txtAnswer.Size = new System.Drawing.Size( 281, 19 );
			this.txtAnswer.TabIndex = 7;
			// 
			// chkEnableSettingPassword
			// 
			this.chkEnableSettingPassword.AutoSize = true;
			this.chkEnableSettingPassword.Location = new System.Drawing.Point( 12, 178 );
			this.chkEnableSettingPassword.Name = "chkEnableSettingPassword";
			this.chkEnableSettingPassword.TabIndex = 8;
			this.chkEnableSettingPassword.Text = "設定パスワード";
			// 
			// txtSettingPassword
			// 
			this.txtSettingPassword.Location = new System.Drawing.Point( 130, 176 );
			this.txtSettingPassword.Name = "txtSettingPassword";
			this.txtSettingPassword.PasswordChar = '*';
			this.txtSettingPassword.Size = new System.Drawing.Size( 281, 19 );
			this.txtSettingPassword.TabIndex = 9;
			// 
			// lblTargetFiles
			// 
			this.lblTargetFiles.AutoSize = true;
			this.lblTargetFiles.Location = new System.Drawing.Point( 12, 208 );
			this.lblTargetFiles.Name = "lblTargetFiles";
			this.lblTargetFiles.Text = "消去するファイル";
			// 
			// lstTargetFiles
			// 
			this.lstTargetFiles.Location = new System.Drawing.Point( 12, 226 );
			this.lstTargetFiles.Name = "lstTargetFiles";
			this.lstTargetFiles.Size = new System.Drawing.Size( 318, 112 );
			this.lstTargetFiles.TabIndex = 10;
			// 
			// btnAdd
			// 
			this.btnAdd.Location = new System.Drawing.Point( 336, 226 );
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new System.Drawing.Size( 75, 23 );
			this.btnAdd.TabIndex = 11;
			this.btnAdd.Text = "追加...";
			this.btnAdd.Click += new System.EventHandler( this.btnAdd_Click );
			// 
			// btnRemove
			// 
			this.btnRemove.Location = new System.Drawing.Point( 336, 255 );
			this.btnRemove.Name = "btnRemove";
			this.btnRemove.Size = new System.Drawing.Size( 75, 23 );
			this.btnRemove.TabIndex = 12;
			this.btnRemove.Text = "削除";
			this.btnRemove.Click += new System.EventHandler( this.btnRemove_Click );
			// 
			// btnSave
			// 
			this.btnSave.Location = new System.Drawing.Point( 336, 350 );
			this.btnSave.Name = "btnSave";
			this.btnSave.Size = new System.Drawing.Size( 75, 23 );
			this.btnSave.TabIndex = 13;
			this.btnSave.Text = "保存";
			this.btnSave.Click += new System.EventHandler( this.btnSave_Click );
			// 
			// MainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 12F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size( 423, 385 );
			this.Controls.AddRange( new System.Windows.Forms.Control[] {
				this.lblExecuteFile, this.txtExecuteFile, this.btnExecuteFile,
				this.lblDeleteAlgorithm, this.cmbDeleteAlgorithm, this.chkEnableDelete,
				this.lblProcessPriority, this.cmbProcessPriority,
				this.chkEnableOpenSesami, this.lblQuestion, this.txtQuestion, this.lblAnswer, this.txtAnswer,
				this.chkEnableSettingPassword, this.txtSettingPassword,
				this.lblTargetFiles, this.lstTargetFiles, this.btnAdd, this.btnRemove, this.btnSave } );
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.Name = "MainForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "whenidie";
			this.Load += new System.EventHandler( this.MainForm_Load );
			this.ResumeLayout( false );
			this.PerformLayout();
		}
	}
}
