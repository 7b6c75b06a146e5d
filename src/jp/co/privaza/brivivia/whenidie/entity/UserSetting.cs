/*
 * Holds the user's choices as plain properties. The ...String methods turn the int and bool fields
 * into text for the internal config file, with each bool written as "1" or "0".
 */
namespace jp.co.privaza.brivivia.whenidie.entity
{
	/// <summary>
	/// ユーザの設定データ
	/// </summary>
	public class UserSetting
	{
		// デフォルトは標準アルゴリズム
		private int deleteAlgorithm = 1;
		/// <summary>
		/// WarningForm maps 1 to 4 onto Deleter modes; any other value leaves the mode as it was.
		/// </summary>
		public int DeleteAlgorithm {
			get { return deleteAlgorithm; }
			set { deleteAlgorithm = value; }
		}
		/** 内部のConfig ファイルに出力時の変換用 */
		public string DeleteAlgorithmString()
		{
			return deleteAlgorithm.ToString();
		}

		// デフォルトは消去実行
		private bool enableDelete = true;
		public bool EnableDelete {
			get { return enableDelete; }
			set { enableDelete = value; }
		}
		/** 内部Configファイルに出力時の変換用 */
		public string EnableDeleteString()
		{
			if ( enableDelete )
			{
				return "1";
			}
			else
			{
				return "0";
			}
		}
		
		private string executeFile;
		public string ExecuteFile {
			get { return executeFile; }
			set { executeFile = value; }
		}
		
		private bool enableSettingPassword;
		public bool EnableSettingPassword {
			get { return enableSettingPassword; }
			set { enableSettingPassword = value; }
		}
		private string settingPassword;
		public string SettingPassword {
			get { return settingPassword; }
			set { settingPassword = value; }
		}
		
		private bool enableOpenSesami;
		public bool EnableOpenSesami {
			get { return enableOpenSesami; }
			set { enableOpenSesami = value; }
		}
		/** 内部Configファイルに出力時の変換用 */
		public string EnableOpenSesamiString()
		{
			if ( enableOpenSesami )
			{
				return "1";
			}
			else
			{
				return "0";
			}
		}
		
		private string question;
		public string Question {
			get { return question; }
			set { question = value; }
		}
		private string answer;
		/// <summary>
		/// Compared with Equals against the typed answer, so it must match exactly, case and spaces
		/// included.
		/// </summary>
		public string Answer {
			get { return answer; }
			set { answer = value; }
		}
		
		
		// デフォルトは通常
		private int processPriority = 1;
		/// <summary>
		/// WarningForm turns 0 into BelowNormal and 2 into AboveNormal; every other value, the
		/// default 1 included, gives Normal.
		/// </summary>
		public int ProcessPriority {
			get { return processPriority; }
			set { processPriority = value; }
		}
		
		// ファイル暗号化キー
		private string encryptionKey;
		/// <summary>
		/// Turned into the cipher key bytes with UTF-8 when the message file is decrypted.
		/// </summary>
		public string EncryptionKey {
			get { return encryptionKey; }
			set { encryptionKey = value; }
		}
		
		private string plainFileName;
		/// <summary>
		/// Name of the output file written to the user's desktop.
		/// </summary>
		public string PlainFileName {
			get { return plainFileName; }
			set { plainFileName = value; }
		}
	}
}
