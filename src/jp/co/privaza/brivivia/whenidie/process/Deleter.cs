/*
 * Overwrites a file's bytes in place with one to three passes chosen by the static mode, then
 * deletes the file. The mode is shared by every caller, and the tests set it.
 */
using System;
using System.IO;

namespace jp.co.privaza.brivivia.whenidie.process
{
	/// <summary>
	/// ファイルを上書きしてから削除するクラス
	/// </summary>
	public class Deleter
	{
		public enum OverrideAlgorithm { StandardDelete, BreakDelete, OverridesDelete, NSA_Standard }
		
		// 上書き方式
		public static OverrideAlgorithm mode = OverrideAlgorithm.StandardDelete;
		
		// 乱数で上書きするパスを表す
		private const int RANDOM = -1;
		
		/// <summary>
		/// ファイル全体を方式ごとのパスで上書きし、削除する。
		/// </summary>
		public static void delete( string fileName )
		{
			// StandardDelete, like any value not matched below, gets a single pass of zeros.
			int[] passes = new int[] { 0x00 };
			if ( mode == OverrideAlgorithm.BreakDelete )
			{
				passes = new int[] { RANDOM };
			}
			else if ( mode == OverrideAlgorithm.OverridesDelete )
			{
				passes = new int[] { 0x00, 0xFF, RANDOM };
			}
			else if ( mode == OverrideAlgorithm.NSA_Standard )
			{
				passes = new int[] { RANDOM, RANDOM, 0x00 };
			}
			
			Random random = new Random();
			byte[] buf = new byte[ 512 ];
			// FileMode.Open throws FileNotFoundException for a missing file before anything is
			// written.
			using ( FileStream fs = File.Open( fileName, FileMode.Open, FileAccess.Write ) )
			{
				// Length is read once, so every pass covers exactly the original size and the file
				// is never truncated.
				long length = fs.Length;
				foreach ( int pass in passes )
				{
					fs.Seek( 0, SeekOrigin.Begin );
					for ( int i = 0 ; i < buf.Length ; i++ )
					{
						buf[i] = ( byte )pass;
					}
					// Writes whole 512-byte blocks and then a short last block: 1000 bytes gives
					// 512, then 488. An empty file gets no writes but is still deleted.
					for ( long pos = 0 ; pos < length ; pos += buf.Length )
					{
						// For random passes the fill above is replaced before each block, so every
						// block gets fresh random bytes.
						if ( pass == RANDOM )
						{
							random.NextBytes( buf );
						}
						fs.Write( buf, 0, ( int )Math.Min( buf.Length, length - pos ) );
					}
					// パスごとにファイルへ書き込む
					fs.Flush( true );
				}
			}
			File.Delete( fileName );
		}
	}
}
