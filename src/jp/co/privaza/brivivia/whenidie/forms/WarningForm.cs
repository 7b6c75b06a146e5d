/*
 * Runs the warning dialog that reveals the stored message. After the user agrees, and answers the
 * secret question when that is enabled, it applies the delete mode and process priority from the
 * settings and starts DeleteProcess.execute on a worker thread. A timed sequence follows:
 * waitTimer fills the progress bar, finishTimer drains it, finishProcess writes the decrypted file
 * to the desktop and opens it, and endTimer exits once the worker thread has ended. The timers
 * only pace the display; none of them reads the worker's progress.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.ComponentModel;
using System.Text;
using System.Threading;
using System.Drawing;
using System.Windows.Forms;
using jp.co.privaza.brivivia.whenidie.cipher;
using jp.co.privaza.brivivia.whenidie.entity;
using jp.co.privaza.brivivia.whenidie.process;
using jp.co.privaza.brivivia.whenidie.util;
using jp.co.privaza.brivivia.whenidie.control;

namespace jp.co.privaza.brivivia.whenidie.forms
{
	public class WarningForm : Form
	{
		/// <summary>
		/// Built at construction from the startup folder; this is the same path Program checks
		/// before opening this form.
		/// </summary>
		string encipherFileName
			= Application.StartupPath + @"\" + Settings.encipherFileName;
		
		private DeleteProcess deleteProcess;
		private UserSetting userSettings;
		private Thread deleteProcessThread;
		
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button btnAgree;
		private System.Windows.Forms.Button btnAbort;
		private System.Windows.Forms.ProgressBar progressBar1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label lblBlinkMessage;
		private System.Windows.Forms.Timer blinkTimer;
		private System.Windows.Forms.Timer waitTimer;
		private System.Windows.Forms.Timer finishTimer;
		private System.Windows.Forms.Timer endTimer;
		
		public WarningForm()
		{
			InitializeComponent();
			// カレントディレクトリ位置を変更
			Directory.SetCurrentDirectory( Application.StartupPath );
			// ユーザ設定内容の読み込み
			userSettings = DataManager.loadSystemUserSetting();
		}
			
		void WarningForm_Load( object sender, EventArgs e )
		{
			blinkTimer.Start();
			if ( userSettings == null )
			{
				// ユーザ設定情報がなければ新規生成
				userSettings = new UserSetting();
			}
		}

		void blinkTimer_Tick( object sender, EventArgs e )
		{
			// Flips visibility on each 1000 ms tick, so the label blinks as long as the form is
			// open.
			lblBlinkMessage.Visible = ( ! lblBlinkMessage.Visible );
		}
		
		void waitTimer_Tick( object sender, EventArgs e )
		{
		 	// At 200 ms per tick, the default 0-to-100 bar takes about 20 seconds to fill, a fixed
		 	// time that does not depend on the worker.
		 	if ( progressBar1.Value < progressBar1.Maximum )
		 	{
		 		progressBar1.Value += 1;
		 	}
		 	else
		 	{
		 		waitTimer.Stop();
		 		effectReconstruction();
		 		finishTimer.Enabled = true;
		 		finishTimer.Start();
		 	}
		}
		private void effectReconstruction()
		{
			lblBlinkMessage.Text = "復号処理が終了しました。再構築しています。";
			progressBar1.Style = ProgressBarStyle.Marquee;
		}
		
		void btnAbort_Click( object sender, EventArgs e )
		{
			Close();
		}
		
		void btnAgree_Click( object sender, EventArgs e )
		{
			// Disabled first so a second click cannot start another worker thread.
			btnAgree.Enabled = false;
			
			if ( userSettings.EnableOpenSesami )
			{
				OpenSesamiForm openSesami = new OpenSesamiForm();
				openSesami.setUserSettings( userSettings );
				// A wrong answer reopens the dialog. Cancelling and then pressing Cancel on the
				// confirmation also loops back; only OK there closes the form.
				while ( true )
				{
					if ( openSesami.ShowDialog() == DialogResult.OK )
					{
						if ( ! userSettings.Answer.Equals( openSesami.getAnswer() ) )
						{
							continue;
						}
						else
						{
							string msg;
							msg = "答えを確認しました。" + Environment.NewLine
								+ "処理を続行します。";
							MessageBox.Show( msg, "処理の続行",
								MessageBoxButtons.OK,
								MessageBoxIcon.Information );
							break;
						}
					}
					else
					{
						string msg;
						msg = "キャンセルされました。メッセージの復号処理を中止します。";
						if ( MessageBox.Show( msg, "中止",
							MessageBoxButtons.OKCancel,
							MessageBoxIcon.Information ) == DialogResult.OK )
						{
							Close();
							return;
						}
					}
				}
			}
			
			// 以下はデータ消去処理
			if ( userSettings.DeleteAlgorithm == 1 )
			{
				// 標準方式
				Deleter.mode = Deleter.OverrideAlgorithm.StandardDelete;
			}
			else if ( userSettings.DeleteAlgorithm == 2 )
			{
				// Break方式
				Deleter.mode = Deleter.OverrideAlgorithm.BreakDelete;
			}
			else if ( userSettings.DeleteAlgorithm == 3 )
			{
				// Overrides方式
				Deleter.mode = Deleter.OverrideAlgorithm.OverridesDelete;
			}
			else if ( userSettings.DeleteAlgorithm == 4 )
			{
				// NSA標準方式
				Deleter.mode = Deleter.OverrideAlgorithm.NSA_Standard;
			}
			
			// プロセス優先度の設定
			Process.GetCurrentProcess().PriorityClass
					= int2PriorityClass( userSettings.ProcessPriority );
			
			
			// whenidie処理(このスレッドで実行)を実現するには、別プロセス(スレッド)で復号処理、
			// 復号ファイル削除処理を実行するしかない
			deleteProcess = new DeleteProcess( userSettings.EnableDelete );
			// The worker runs apart from the UI thread so the timers keep ticking; endTimer_Tick
			// later polls IsAlive on this thread object.
			deleteProcessThread = new Thread( new ThreadStart( deleteProcess.execute ) );
			deleteProcessThread.Start();
			
			lblBlinkMessage.Text = "メッセージの暗号化を解除しています...";
			
			waitTimer.Enabled = true;
			waitTimer.Start();
		}
		
		void finishTimer_Tick( object sender, EventArgs e )
		{
		 	if ( progressBar1.Value > progressBar1.Minimum )
		 	{
		 		// Steps of 5 per second bring the bar from 100 to 0 in 20 ticks.
		 		progressBar1.Value -= 5;
		 	}
		 	else
		 	{
		 		lblBlinkMessage.Text = "メッセージの再構築が終了しました。";
		 		finishTimer.Stop();
		 		
		 		finishProcess();
		 	}
		}
		
		private void finishProcess()
		{
			string fileName = Environment.GetFolderPath( Environment.SpecialFolder.Desktop )
					+ @"\" + userSettings.PlainFileName;
			// FileCipher returns false both when the encrypted file is missing and on an
			// IOException; the form then stays open and endTimer is not started.
			if ( ! FileCipher.cipher( encipherFileName, fileName,
					( new UTF8Encoding() ).GetBytes( userSettings.EncryptionKey ) ) )
			{
				MessageBox.Show( "デスクトップ上にファイル[ " + userSettings.PlainFileName + " ]を出力できませんでした。", "エラー",
						MessageBoxButtons.OK, MessageBoxIcon.Error );
				return;
			}
			
			string msg;
			msg = "デスクトップ上にファイル[ " + userSettings.PlainFileName + " ]を出力しました。";
			MessageBox.Show( msg,
					"復号処理が完了しました", MessageBoxButtons.OK );
			
			// 標準テキストエディタで開き表示
			try
			{
				// Opens the file through the shell with its associated program; the form then
				// hides, and endTimer waits for the worker before exiting.
				System.Diagnostics.Process.Start( fileName );
				this.Hide();
				
				// 復号ファイル削除処理プロセスの完了を待ち、このアプリケーションを終了させる
				endTimer.Enabled = true;
				endTimer.Start();
			}
			catch ( Win32Exception )
			{
				// If opening fails, Hide and endTimer are skipped, so the form stays visible and
				// the process keeps running.
				MessageBox.Show( fileName + "が見つかりませんでした", "エラー",
						MessageBoxButtons.OK, MessageBoxIcon.Error );
			}
			catch ( InvalidOperationException )
			{
				MessageBox.Show( fileName + "が見つかりませんでした", "エラー",
						MessageBoxButtons.OK, MessageBoxIcon.Error );
				
			}
		}
		
		private ProcessPriorityClass int2PriorityClass( int pri )
		{
			ProcessPriorityClass priClass = ProcessPriorityClass.Normal;
			// Only 0 and 2 change the class; any other input, including 1, keeps Normal.
			if ( pri == 0 )
			{
				priClass = ProcessPriorityClass.BelowNormal;
			}
			else if ( pri == 2 )
			{
				priClass = ProcessPriorityClass.AboveNormal;
			}
			return priClass;
		}
		
		void endTimer_Tick( object sender, EventArgs e )
		{
			// 復号ファイル削除処理のプロセス状態を監視
			if ( ! deleteProcessThread.IsAlive )
			{
				// プロセスが存在しなくなったら終了
				this.Close();
				System.Console.WriteLine( "終了" );
				// Exit(0) ends the whole process at once instead of waiting for Close to end the
				// message loop.
				Environment.Exit( 0 );
			}
		}
		
		protected override void Dispose( bool disposing )
		{
			if ( disposing && components != null )
			{
				// Also disposes the four timers, which InitializeComponent registered in
				// components.
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.btnAgree = new System.Windows.Forms.Button();
			this.btnAbort = new System.Windows.Forms.Button();
			this.progressBar1 = new System.Windows.Forms.ProgressBar();
			this.label2 = new System.Windows.Forms.Label();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.lblBlinkMessage = new System.Windows.Forms.Label();
			this.blinkTimer = new System.Windows.Forms.Timer( this.components );
			this.waitTimer = new System.Windows.Forms.Timer( this.components );
			this.finishTimer = new System.Windows.Forms.Timer( this.components );
			this.endTimer = new System.Windows.Forms.Timer( this.components );
			this.SuspendLayout();
			// 
			// btnAgree
			// 
			this.btnAgree.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.btnAgree.Location = new System.Drawing.Point( 81, 311 );
			this.btnAgree.Name = "btnAgree";
			this.btnAgree.Size = new System.Drawing.Size( 85, 23 );
			this.btnAgree.TabIndex = 0;
			this.btnAgree.Text = "同意して表示";
			this.btnAgree.UseVisualStyleBackColor = true;
			this.btnAgree.Click += new System.EventHandler( this.btnAgree_Click );
			// 
			// btnAbort
			// 
			this.btnAbort.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.btnAbort.Location = new System.Drawing.Point( 201, 311 );
			this.btnAbort.Name = "btnAbort";
			this.btnAbort.Size = new System.Drawing.Size( 84, 23 );
			this.btnAbort.TabIndex = 0;
			this.btnAbort.Text = "中止";
			this.btnAbort.UseVisualStyleBackColor = true;
			this.btnAbort.Click += new System.EventHandler( this.btnAbort_Click );
			// 
			// progressBar1
			// 
			this.progressBar1.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( ( System.Windows.Forms.AnchorStyles.Bottom
						| System.Windows.Forms.AnchorStyles.Left )
						| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.progressBar1.Location = new System.Drawing.Point( 12, 244 );
			this.progressBar1.Name = "progressBar1";
			this.progressBar1.Size = new System.Drawing.Size( 337, 23 );
			this.progressBar1.TabIndex = 1;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Font = new System.Drawing.Font( "MS UI Gothic", 12F, ( ( System.Drawing.FontStyle )( ( System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline ) ) ), System.Drawing.GraphicsUnit.Point, ( ( byte )( 128 ) ) );
			this.label2.Location = new System.Drawing.Point( 10, 12 );
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size( 243, 16 );
			this.label2.TabIndex = 3;
			this.label2.Text = "暗号化されたメッセージがあります。";
			// 
			// textBox1
			// 
			this.textBox1.Location = new System.Drawing.Point( 13, 124 );
			this.textBox1.Multiline = true;
			this.textBox1.Name = "textBox1";
			this.textBox1.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.textBox1.Size = new System.Drawing.Size( 336, 110 );
			this.textBox1.TabIndex = 4;
			this.textBox1.Text = "※ 表示される文書・データは、本ソフト利用者が設定したものである保証はありません。第三者により設定された可能性があります。\r\n※ 表示される文書・データは、家族・恋人・友人へ向けた個人的な内容であり、遺言その他法的な効力を保証するものではありません。\r\n※ 本ソフトウェアの利用上発生し得るいかなる損害にも、有限会社サンプルソフトは一切関知しません。\r\n";
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font( "MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( ( byte )( 128 ) ) );
			this.label1.Location = new System.Drawing.Point( 10, 42 );
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size( 339, 70 );
			this.label1.TabIndex = 5;
			this.label1.Text = "\u3000本ソフトウェアは、このPCの利用者自身に深刻な問題が起こった際に、親しい人たちへメッセージを残す目的で利用されます。\r\n\r\n\u3000以下に同意の上、「同意して表示」ボタンを押してください。暗号化を解除した後、メッセージが表示されます。";
			// 
			// lblBlinkMessage
			// 
			this.lblBlinkMessage.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.lblBlinkMessage.Font = new System.Drawing.Font( "MS UI Gothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( ( byte )( 128 ) ) );
			this.lblBlinkMessage.ForeColor = System.Drawing.Color.Red;
			this.lblBlinkMessage.Location = new System.Drawing.Point( 13, 279 );
			this.lblBlinkMessage.Name = "lblBlinkMessage";
			this.lblBlinkMessage.Size = new System.Drawing.Size( 336, 23 );
			this.lblBlinkMessage.TabIndex = 6;
			this.lblBlinkMessage.Text = "選択してください";
			this.lblBlinkMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// blinkTimer
			// 
			this.blinkTimer.Interval = 1000;
			this.blinkTimer.Tick += new System.EventHandler( this.blinkTimer_Tick );
			// 
			// waitTimer
			// 
			this.waitTimer.Interval = 200;
			this.waitTimer.Tick += new System.EventHandler( this.waitTimer_Tick );
			// 
			// finishTimer
			// 
			this.finishTimer.Interval = 1000;
			this.finishTimer.Tick += new System.EventHandler( this.finishTimer_Tick );
			// 
			// endTimer
			// 
			this.endTimer.Interval = 1000;
			this.endTimer.Tick += new System.EventHandler( this.endTimer_Tick );
			// 
			// WarningForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 12F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size( 366, 344 );
			this.Controls.Add( this.lblBlinkMessage );
			this.Controls.Add( this.label1 );
			this.Controls.Add( this.textBox1 );
			this.Controls.Add( this.label2 );
			this.Controls.Add( this.progressBar1 );
			this.Controls.Add( this.btnAbort );
			this.Controls.Add( this.btnAgree );
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "WarningForm";
			this.ShowIcon = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "暗号化されたメッセージがあります。";
			this.Load += new System.EventHandler( this.WarningForm_Load );
			this.ResumeLayout( false );
			this.PerformLayout();
		}
	}
}
