/*
 * Holds a file name, its folder and a reason text for one failed file.
 */
using System ;

namespace jp.co.privaza.brivivia.whenidie.entity
{
	public class ErrorResultData
	{
		private string fileName;
		public string FileName {
			get { return fileName; }
			set { fileName = value; }
		}
		
		private string filePath;
		public string FilePath {
			get { return filePath; }
			set { filePath = value; }
		}
		public void setFilePathName( string filePathName )
		{
			// 最後の'\\'を探す
			int pos = filePathName.LastIndexOf( "\\" );
			// For "C:\a\b.txt", pos is 4, so the name is "b.txt" and the path "C:\a". With no
			// backslash pos is -1, so the name is the whole string and Math.Max makes the path
			// empty.
			fileName = filePathName.Substring( pos + 1 );
			filePath = filePathName.Substring( 0, Math.Max( pos, 0 ) );
		}
		
		
		private string reason;
		public string Reason {
			get { return reason; }
			set { reason = value; }
		}
		
	}
}
