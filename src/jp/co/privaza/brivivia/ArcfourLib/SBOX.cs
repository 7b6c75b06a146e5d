/*
 * Holds the 256-byte state of the RC4 (Arcfour) keystream generator. The key constructor scrambles
 * an identity permutation with the key. Each getByte call then advances two indices, swaps two
 * entries and returns one byte. Clone copies the table and both indices, so the copy continues the
 * same stream on its own.
 */
using System;

namespace jp.co.privaza.brivivia.ArcfourLib
{
	/// <summary>
	/// SBOXのクラス。ArcfourCipherのプライベート内部クラスだったがPublicにした。clone対応
	/// </summary>
	public class SBOX
	{
		// 処理用のSBOX
		private byte[] sbox;
		/// <summary>
		/// Index pair moved by getByte; both start at 0 and stay in 0..255 because of the modulo
		/// SIZE.
		/// </summary>
		private int idx = 0;
		private int num = 0;
		
		public Object Clone()
		{
			SBOX s = new SBOX();
			s.sbox = new byte[ sbox.Length ];
			sbox.CopyTo( s.sbox, 0 );
			s.SIZE = this.SIZE;
			s.idx = idx;
			s.num = num;
			return s;
		}

		// SBOXの初期化サイズ 
		private int SIZE = 256;
		public SBOX()
		{}
		
		/// <summary>
		/// キーを使ってSBOXを初期化する。
		/// </summary>
		/// <param name="key">キー</param>
		public SBOX( byte[] key )
		{
			this.initialize( key );
		}

		/// <summary>
		/// キーを使ってSBOXを初期化する。
		/// </summary>
		/// <param name="key"></param>
		private void initialize( byte[] key )
		{
			sbox = new byte[ SIZE ];
			for ( int i = 0 ; i < sbox.Length ; i++ )
			{
				sbox[i] = ( byte )i;
			}
			
			byte [] key2 = new byte[ SIZE ];
			for ( int i = 0 ; i < key2.Length ; i++ )
			{
				// Repeats the key to fill 256 bytes: a 3-byte key gives k0,k1,k2,k0,k1,... and key
				// bytes past the 256th are not used. An empty key makes the modulo throw, so the
				// key must have at least one byte.
				key2[i] = key[ i % key.Length];
			}
			
			// キー列による暗号化の初期化
			int x = 0;
			for ( int i = 0 ; i < sbox.Length ; i ++ )
			{
				x  = ( x + sbox[ i ] + key2[ i ] ) % SIZE;
				byte tmp = sbox[i];
				sbox[i] = sbox[x];
				sbox[x] = tmp;
			}
			
			for ( int i = 0 ; i < key2.Length ; i++ )
			{
				key2[i] = 0;
			}
		}
		
		/// <summary>
		/// 擬似乱数を生成する
		/// </summary>
		/// <returns></returns>
		public byte getByte()
		{
			this.idx = ( this.idx + 1 ) % SIZE;
			this.num = ( this.num + sbox[ this.idx ] ) % SIZE;
			byte tmp = sbox[ this.idx ];
			sbox[ this.idx ] = sbox[ this.num ];
			sbox[ this.num ] = tmp;
			
			return sbox[ ( sbox[ this.idx ] + sbox[ this.num ] ) % SIZE ];
		}	
		
	
	}
}
