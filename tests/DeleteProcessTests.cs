/*
 * Runs DeleteProcess against real files in a temporary directory. Each Deleter mode's last pass is
 * checked through a hard link, which still reaches the overwritten data after the original name is
 * deleted.
 */
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;
using jp.co.privaza.brivivia.whenidie.control;
using jp.co.privaza.brivivia.whenidie.process;

namespace whenidie.Tests
{
	public class DeleteProcessTests
	{
		[Fact]
		public void executeWipesTargetsNotYetDealtWith()
		{
			using ( TestDirectory dir = new TestDirectory() )
			{
				string wiped = dir.file( "private.txt", "秘密" );
				string dealtWith = dir.file( "done.txt", "対処済み" );
				DataManager.saveSystemTargetFileList( new ArrayList { wiped, dealtWith } );
				// done.txt is already on the broken list, so execute must leave its contents
				// alone.
				DataManager.saveBrokenFileList( new ArrayList { dealtWith } );
				Deleter.mode = Deleter.OverrideAlgorithm.NSA_Standard;
				
				new DeleteProcess( true ).execute();
				
				Assert.False( File.Exists( wiped ) );
				Assert.Equal( "対処済み", File.ReadAllText( dealtWith ) );
				ArrayList broken = new ArrayList();
				DataManager.loadBrokenFileList( broken );
				// The newly wiped file is appended after the entry already present.
				Assert.Equal( new object[] { dealtWith, wiped }, broken.ToArray() );
			}
		}
		
		[Fact]
		public void executeWithoutEnableDeleteWipesNothing()
		{
			using ( TestDirectory dir = new TestDirectory() )
			{
				string target = dir.file( "private.txt", "秘密" );
				DataManager.saveSystemTargetFileList( new ArrayList { target } );
				
				// With deleting off, execute returns before reading either list.
				new DeleteProcess( false ).execute();
				
				Assert.Equal( "秘密", File.ReadAllText( target ) );
			}
		}
		
		/// <summary>
		/// StandardDelete's only pass and NSA_Standard's final pass write zeros. BreakDelete and
		/// OverridesDelete end with a random pass.
		/// </summary>
		[Theory]
		[InlineData( Deleter.OverrideAlgorithm.StandardDelete, true )]
		[InlineData( Deleter.OverrideAlgorithm.BreakDelete, false )]
		[InlineData( Deleter.OverrideAlgorithm.OverridesDelete, false )]
		[InlineData( Deleter.OverrideAlgorithm.NSA_Standard, true )]
		public void deleteOverwritesWholeFileWithLastPass( Deleter.OverrideAlgorithm mode, bool lastPassIsZero )
		{
			using ( TestDirectory dir = new TestDirectory() )
			{
				string target = dir.file( "private.txt", new string( 'x', 1000 ) );
				// 2つ目のハードリンクは削除後も上書きされた内容を残す
				string link = Path.Combine( dir.Path, "link" );
				// Needs the ln command on PATH. Both names share one file, so Deleter's in-place
				// writes show through link.
				Process.Start( "ln", "\"" + target + "\" \"" + link + "\"" ).WaitForExit();
				Deleter.mode = mode;
				
				Deleter.delete( target );
				
				Assert.False( File.Exists( target ) );
				byte[] left = File.ReadAllBytes( link );
				// Deleter never truncates, so the length stays 1000 after its 512-byte and
				// 488-byte writes.
				Assert.Equal( 1000, left.Length );
				if ( lastPassIsZero )
				{
					Assert.All( left, b => Assert.Equal( 0, b ) );
				}
				else
				{
					// After a random last pass, 1000 identical bytes are practically impossible,
					// so the test expects more than one distinct value.
					Assert.True( left.Distinct().Count() > 1 );
				}
			}
		}
	}
}
