/*
 * Keeps every temporary file made through its CreateFile overloads, so disposing the manager
 * disposes each of them in creation order.
 */
using System;
using System.Collections.Generic;
using System.CodeDom;

namespace ChemIntegration.Common
{
	public class TempFileManager : IDisposable
	{
		public TempFileManager()
		{
		}

		/// <summary>
		/// Only ever appended to, so Dispose visits every file created since construction.
		/// </summary>
		List<TempFile> tempFiles = new List<TempFile>();

		public TempFile CreateFile(string ext) {
			var tf = new TempFile(ext);
			tempFiles.Add(tf);
			return tf;
		}

		public TempFile CreateFile(string ext, string content) {
			var tf = new TempFile(ext, content);
			tempFiles.Add(tf);
			return tf;
		}
			 
		public TempFile CreateFile(string ext, byte[] content) {
			var tf = new TempFile(ext, content);
			tempFiles.Add(tf);
			return tf;
		}


		public void Dispose()
		{
			foreach (var tf in tempFiles) {
				tf.Dispose();
			}
		}
	}
}
