namespace jp.co.privaza.brivivia.whenidie.util
{
	/// <summary>
	/// アプリケーションの設定値
	/// </summary>
	public class Settings
	{
		// 暗号化されたメッセージのファイル名(whenidie.exe と同じフォルダに置く)
		public static string encipherFileName = "message.dat";
	}
}
