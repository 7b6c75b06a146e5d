/*
 * Modal question dialog. The caller sets the label from a UserSetting's Question, shows the
 * dialog, and reads the typed answer after ShowDialog returns. OK and Cancel set the result
 * through their DialogResult, and Enter and Esc trigger them too.
 */
using System.Windows.Forms;
using jp.co.privaza.brivivia.whenidie.entity;

namespace jp.co.privaza.brivivia.whenidie.forms
{
	/// <summary>
	/// 秘密の質問に答えてもらうダイアログ
	/// </summary>
	public class OpenSesamiForm : Form
	{
		private System.Windows.Forms.Label lblQuestion;
		private System.Windows.Forms.TextBox txtAnswer;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		
		public OpenSesamiForm()
		{
			InitializeComponent();
		}
		
		public void setUserSettings( UserSetting userSettings )
		{
			lblQuestion.Text = userSettings.Question;
		}
		
		public string getAnswer()
		{
			return txtAnswer.Text;
		}
		
		private void InitializeComponent()
		{
			this.lblQuestion = new System.Windows.Forms.Label();
			this.txtAnswer = new System.Windows.Forms.TextBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblQuestion
			// 
			this.lblQuestion.Location = new System.Drawing.Point( 12, 12 );
			this.lblQuestion.Name = "lblQuestion";
			this.lblQuestion.Size = new System.Drawing.Size( 300, 36 );
			this.lblQuestion.TabIndex = 0;
			// 
			// txtAnswer
			// 
			this.txtAnswer.Location = new System.Drawing.Point( 12, 54 );
			this.txtAnswer.Name = "txtAnswer";
			this.txtAnswer.Size = new System.Drawing.Size( 300, 19 );
			this.txtAnswer.TabIndex = 1;
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point( 146, 84 );
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size( 75, 23 );
			this.btnOK.TabIndex = 2;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point( 237, 84 );
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size( 75, 23 );
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "キャンセル";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// OpenSesamiForm
			// 
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 12F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size( 324, 119 );
			this.Controls.Add( this.lblQuestion );
			this.Controls.Add( this.txtAnswer );
			this.Controls.Add( this.btnOK );
			this.Controls.Add( this.btnCancel );
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "OpenSesamiForm";
			this.ShowIcon = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "秘密の質問";
			this.ResumeLayout( false );
			this.PerformLayout();
		}
	}
}
