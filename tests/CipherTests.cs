/*
 * Tests that FileCipher.cipher gives a fixed output for a short input with a known key. It also
 * checks that ciphering twice with the same key undoes itself on a multi-block file, and that a
 * missing input returns false instead of throwing.
 */
using System.IO;
using System.Linq;
using System.Text;
using Xunit;
using jp.co.privaza.brivivia.whenidie.cipher;

namespace whenidie.Tests
{
	public class CipherTests
	{
		[Fact]
		public void cipherGivesArcfourKnownValue()
		{
			using ( TestDirectory dir = new TestDirectory() )
			{
				string plain = dir.file( "plain.txt", "Plaintext" );
				string enciphered = Path.Combine( dir.Path, "enc.dat" );
				Assert.True( FileCipher.cipher( plain, enciphered, Encoding.ASCII.GetBytes( "Key" ) ) );
				// The nine expected bytes correspond one to one with the nine ASCII bytes of
				// "Plaintext".
				Assert.Equal( new byte[] { 0xbb, 0xf3, 0x16, 0xe8, 0xd9, 0x40, 0xaf, 0x0a, 0xd3 },
						File.ReadAllBytes( enciphered ) );
			}
		}
		
		[Fact]
		public void cipherTwiceGivesBackFileLongerThanOneBlock()
		{
			using ( TestDirectory dir = new TestDirectory() )
			{
				// Ten characters repeated 100 times gives 1000 characters, 3000 bytes in UTF-8.
				string text = string.Concat( Enumerable.Repeat( "みんな、ありがとう。", 100 ) );
				string plain = dir.file( "plain.txt", text );
				string enciphered = Path.Combine( dir.Path, "enc.dat" );
				string deciphered = Path.Combine( dir.Path, "dec.txt" );
				byte[] key = Encoding.UTF8.GetBytes( "秘密の鍵" );
				Assert.True( FileCipher.cipher( plain, enciphered, key ) );
				Assert.NotEqual( File.ReadAllBytes( plain ), File.ReadAllBytes( enciphered ) );
				// XOR with the same keystream cancels out, so the test expects a second call with
				// the same key to restore the text.
				Assert.True( FileCipher.cipher( enciphered, deciphered, key ) );
				Assert.Equal( text, File.ReadAllText( deciphered ) );
			}
		}
		
		[Fact]
		public void cipherOfMissingFileReturnsFalse()
		{
			using ( TestDirectory dir = new TestDirectory() )
			{
				// Nothing is created beforehand, so the input path does not exist.
				Assert.False( FileCipher.cipher( Path.Combine( dir.Path, "none.txt" ),
						Path.Combine( dir.Path, "out.dat" ), new byte[] { 1 } ) );
			}
		}
	}
}
