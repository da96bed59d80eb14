/*
 * Declares, through one injectable interface, the file system work the game needs. This covers
 * directory creation and existence checks, text and binary reads and writes, opening and creating
 * FileStreams, and deleting files or whole directories. It also finds the most recently modified
 * entries, sets a directory's write time and loads an avatar Texture2D from a folder name. Most
 * members take a localPath. FileOrDirectoryExists and GetMostRecentlyModifiedFileInPath take a
 * plain path, and GetMostRecentlyModifiedFolderByRoot takes a type string.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Utilities
{
	public interface IFileHelper
	{
		void EnsureDirectoryExists(string localPath);
		bool FileOrDirectoryExists(string path);
		IEnumerable<string> ReadAllTextFiles(string localPath);
		IEnumerable<string> GetFoldersInFolder(string localPath);
		IEnumerable<string> GetFileNamesInFolder(string localPath);
		/// <summary>
		/// This overload also takes an extension to filter the names it returns.
		/// </summary>
		IEnumerable<string> GetFileNamesInFolder(string localPath, string extension);
		string ReadTextFile(string localPath);
		void SaveTextFile(string text, string localPath);
		byte[] ReadBinary(string localPath);
		void SaveBinary(byte[] data, string localPath);
		/// <summary>
		/// FileStream is IDisposable, so the caller must dispose any stream that Open or Create
		/// returns.
		/// </summary>
		FileStream Open(string localPath);
		FileStream Create(string localPath);
		void DeleteFile(string localPath);
		void DeleteFilesAndDirectory(string localPath);
		string NameOfMostRecentlyModified(string localPath);
		string ReadAllTextMostRecentlyModified(string localPath);
		string GetFullPath(string localPath);
		string GetMostRecentlyModifiedFolderByRoot(string type);
		FileInfo GetMostRecentlyModifiedFileInPath(string path);
		void SetLastWriteTimeOnDirectory(string localPath, System.DateTime dateTime);
		Texture2D LoadAvatarImage(string folderName);
	}
}
