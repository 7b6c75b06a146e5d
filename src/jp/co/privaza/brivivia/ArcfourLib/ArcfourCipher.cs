namespace jp.co.privaza.brivivia.ArcfourLib
{
	/// <summary>
	/// Arcfour による暗号化・復号化。鍵ストリームは呼び出しをまたいで続く。
	/// </summary>
	public class ArcfourCipher
	{
		private SBOX sbox;
		
		public ArcfourCipher( byte[] key )
		{
			sbox = new SBOX( key );
		}
		
		/// <summary>
		/// buf の先頭 len バイトをその場で暗号化(復号化)する。
		/// </summary>
		public void cipher( byte[] buf, int len )
		{
			for ( int i = 0 ; i < len ; i++ )
			{
				buf[i] ^= sbox.getByte();
			}
		}
	}
}
