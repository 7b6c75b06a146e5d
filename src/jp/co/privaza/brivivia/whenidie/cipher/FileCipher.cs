/*
 * Copies a file through a 512-byte buffer and passes each chunk through one ArcfourCipher, so the
 * keystream runs on across chunks. With a null key the bytes are copied unchanged.
 */
using System.IO ;
using jp.co.privaza.brivivia.ArcfourLib;

namespace jp.co.privaza.brivivia.whenidie.cipher
{
	// ファイル暗号化復号化機能
	public class FileCipher
	{
		public static bool cipher( string inFilename, string outFilename, byte[] cipherKey )
		{
			if ( ! System.IO.File.Exists( inFilename ) )
			{
				// A missing input returns false before any output file is created.
				return false;
			}
			
			bool res = true ;
			
			FileStream fsrc = null;
			FileStream fdst = null;
			
			byte[] buf = new byte[ 512 ] ;
			int readLen = 0;
			
			ArcfourCipher arcfour = null;
			if ( cipherKey != null )
			{
				arcfour = new ArcfourCipher( cipherKey );
			}
			
			try
			{
				fsrc = File.Open( inFilename, FileMode.Open ) ;
				fdst = File.Open( outFilename, FileMode.Create );
			
				while( ( readLen = fsrc.Read( buf, 0, buf.Length ) ) > 0 )
				{
					if ( arcfour != null )
					{
						arcfour.cipher( buf, readLen );
					}
					fdst.Write( buf, 0, readLen );
				}
			}
			catch ( IOException )
			{
				// Only IOException becomes false; the finally block still closes both streams, and
				// the output file created by FileMode.Create is left in place.
				res = false ;
			}
			finally
			{
				if ( fsrc != null )
					fsrc.Close() ;
				
				if ( fdst != null )
				{
					fdst.Flush();
					fdst.Close() ;
				}
			}
			
			return res ;
		}
		
	}   
}       
