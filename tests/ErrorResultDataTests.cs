/*
 * Checks that ErrorResultData.setFilePathName splits a path at its last backslash, and gives an
 * empty FilePath when the path has no backslash.
 */
using Xunit;
using jp.co.privaza.brivivia.whenidie.entity;

namespace whenidie.Tests
{
	public class ErrorResultDataTests
	{
		[Fact]
		public void setFilePathNameSplitsAtTheLastBackslash()
		{
			ErrorResultData data = new ErrorResultData();
			data.setFilePathName( @"C:\私\遺言.txt" );
			Assert.Equal( "遺言.txt", data.FileName );
			Assert.Equal( @"C:\私", data.FilePath );
			
			data.setFilePathName( "遺言.txt" );
			Assert.Equal( "遺言.txt", data.FileName );
			Assert.Equal( "", data.FilePath );
		}
	}
}
