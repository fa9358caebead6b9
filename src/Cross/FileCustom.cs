using System.IO;
using UnityEngine;

namespace Cross
{
	public static class FileCustom
	{
		/// <summary>
		/// Creates (or empties) the file at path, making its folders first. Returns the open stream,
		/// or null when the file cannot be made; the caller closes it.
		/// </summary>
		public static FileStream Create(string path)
		{
			try
			{
				string directory = Path.GetDirectoryName(path);
				if (!string.IsNullOrEmpty(directory))
				{
					Directory.CreateDirectory(directory);
				}
				return File.Create(path);
			}
			catch (System.Exception e)
			{
				Debug.Log("FileCustom.Create : " + e.Message);
				return null;
			}
		}
	}
}
