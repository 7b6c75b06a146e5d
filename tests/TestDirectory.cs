/*
 * Gives each test a unique temporary directory, makes it DataManager's base directory and deletes
 * it with everything DataManager wrote.
 */
using System;
using System.IO;
using Xunit;
using jp.co.privaza.brivivia.whenidie.control;

// DataManager の基準ディレクトリは static なので、テストは順に実行する
[assembly: CollectionBehavior( DisableTestParallelization = true )]

namespace whenidie.Tests
{
	/// <summary>
	/// テストごとの一時ディレクトリ。DataManager の基準ディレクトリにもする。
	/// </summary>
	public class TestDirectory : IDisposable
	{
		public readonly string Path;
		
		public TestDirectory()
		{
			Path = System.IO.Path.Combine( System.IO.Path.GetTempPath(), Guid.NewGuid().ToString() );
			Directory.CreateDirectory( Path );
			// A trailing separator is appended so the base path ends in one.
			DataManager.setBaseDirectory( Path + System.IO.Path.DirectorySeparatorChar );
		}
		
		public string file( string name, string text )
		{
			string fileName = System.IO.Path.Combine( Path, name );
			File.WriteAllText( fileName, text );
			return fileName;
		}
		
		public void Dispose()
		{
			// Recursive, so files saved there are removed too.
			Directory.Delete( Path, true );
		}
	}
}
