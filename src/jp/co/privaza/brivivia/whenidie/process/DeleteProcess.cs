/*
 * Wipes each file on the system target list that is not already on the broken-file list. It uses
 * Deleter with whatever Deleter.mode currently holds, and records each success.
 */
using System;
using System.Collections;
using System.IO;
using jp.co.privaza.brivivia.whenidie.control;

namespace jp.co.privaza.brivivia.whenidie.process
{
	/// <summary>
	/// 対象ファイルの消去処理(別スレッドで実行する)
	/// </summary>
	public class DeleteProcess
	{
		private bool enableDelete;
		
		public DeleteProcess( bool enableDelete )
		{
			this.enableDelete = enableDelete;
		}
		
		public void execute()
		{
			// Returns before any list is read when deleting is turned off.
			if ( ! enableDelete )
			{
				return;
			}
			ArrayList target = new ArrayList();
			ArrayList broken = new ArrayList();
			DataManager.loadSystemTargetFileList( target );
			DataManager.loadBrokenFileList( broken );
			
			foreach ( string fileName in target )
			{
				// 対処済みのファイル、存在しないファイルは除外
				if ( broken.Contains( fileName ) || ! File.Exists( fileName ) )
				{
					continue;
				}
				// A file that throws is not added to the broken list, so a later run tries it
				// again.
				try
				{
					Deleter.delete( fileName );
					broken.Add( fileName );
					// Saved after each file, so an interrupted run keeps its progress and the next
					// run skips files already wiped.
					DataManager.saveBrokenFileList( broken );
				}
				catch ( Exception )
				{
					// 消去できないファイルは飛ばす
				}
			}
		}
	}
}
