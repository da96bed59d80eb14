/*
 * Wraps System.IO so that every path a caller gives is resolved under
 * Application.persistentDataPath through one private helper. Readers use the resolved path as it
 * is, while writers also create the parent folder first, so a save into a new folder needs no
 * setup. Listing and most-recent queries give an empty result or null when the folder is missing
 * instead of throwing; single-file reads and opens do no such check.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Utilities
{
    // Local paths are relative to Application.persistentDataPath.
    public class FileHelper : IFileHelper
    {
        private const string AVATAR_PATH_FORMAT = "characterrepository/{0}/avatar.png";

        public void EnsureDirectoryExists(string localPath)
        {
            // Creates every missing folder along the path and does nothing when it already exists.
            Directory.CreateDirectory(Full(localPath));
        }

        public bool FileOrDirectoryExists(string path)
        {
            var fullPath = Full(path);
            return File.Exists(fullPath) || Directory.Exists(fullPath);
        }

        public IEnumerable<string> ReadAllTextFiles(string localPath)
        {
            var fullPath = Full(localPath);
            if (!Directory.Exists(fullPath))
            {
                return Enumerable.Empty<string>();
            }
            // Reads only the folder's top-level files, in the order the file system lists them,
            // and ToList reads them all now rather than on enumeration.
            return Directory.GetFiles(fullPath).Select(File.ReadAllText).ToList();
        }

        public IEnumerable<string> GetFoldersInFolder(string localPath)
        {
            var fullPath = Full(localPath);
            if (!Directory.Exists(fullPath))
            {
                return Enumerable.Empty<string>();
            }
            // Returns full paths, not bare names, unlike GetFileNamesInFolder.
            return Directory.GetDirectories(fullPath);
        }

        public IEnumerable<string> GetFileNamesInFolder(string localPath)
        {
            return GetFileNamesInFolder(localPath, "*");
        }

        public IEnumerable<string> GetFileNamesInFolder(string localPath, string extension)
        {
            var fullPath = Full(localPath);
            if (!Directory.Exists(fullPath))
            {
                return Enumerable.Empty<string>();
            }
            // An extension such as ".json" becomes the pattern "*.json", while "*" matches every
            // file; only names without their folder are returned.
            var pattern = extension == "*" ? "*" : "*" + extension;
            return Directory.GetFiles(fullPath, pattern).Select(Path.GetFileName).ToList();
        }

        public string ReadTextFile(string localPath)
        {
            return File.ReadAllText(Full(localPath));
        }

        public void SaveTextFile(string text, string localPath)
        {
            File.WriteAllText(FullForWriting(localPath), text);
        }

        public byte[] ReadBinary(string localPath)
        {
            return File.ReadAllBytes(Full(localPath));
        }

        public void SaveBinary(byte[] data, string localPath)
        {
            File.WriteAllBytes(FullForWriting(localPath), data);
        }

        public FileStream Open(string localPath)
        {
            return File.OpenRead(Full(localPath));
        }

        public FileStream Create(string localPath)
        {
            return File.Create(FullForWriting(localPath));
        }

        public void DeleteFile(string localPath)
        {
            File.Delete(Full(localPath));
        }

        public void DeleteFilesAndDirectory(string localPath)
        {
            var fullPath = Full(localPath);
            if (Directory.Exists(fullPath))
            {
                // Deletes recursively, with all files and subfolders; a missing folder is left as
                // it is.
                Directory.Delete(fullPath, true);
            }
        }

        public string NameOfMostRecentlyModified(string localPath)
        {
            var file = GetMostRecentlyModifiedFileInPath(localPath);
            // Null when the folder is missing or holds no files.
            return file == null ? null : file.Name;
        }

        public string ReadAllTextMostRecentlyModified(string localPath)
        {
            var file = GetMostRecentlyModifiedFileInPath(localPath);
            return file == null ? null : File.ReadAllText(file.FullName);
        }

        // The full path of a local folder or file; a missing folder is created, so that it can be listed.
        public string GetFullPath(string localPath)
        {
            var fullPath = Full(localPath);
            // A path with no extension is taken for a folder: a missing "saves/slot1" is created,
            // while a missing "saves/a.json" is left alone.
            if (!File.Exists(fullPath) && string.IsNullOrEmpty(Path.GetExtension(fullPath)))
            {
                Directory.CreateDirectory(fullPath);
            }
            return fullPath;
        }

        // The most recently written folder under the root, as the separator and its name (the form the save snippets carry).
        public string GetMostRecentlyModifiedFolderByRoot(string type)
        {
            var fullPath = Full(type);
            if (!Directory.Exists(fullPath))
            {
                return null;
            }
            // Newest by last write time in UTC; only direct subfolders count, and a root with none
            // gives null.
            var folder = new DirectoryInfo(fullPath).GetDirectories().OrderByDescending(x => x.LastWriteTimeUtc).FirstOrDefault();
            return folder == null ? null : Path.DirectorySeparatorChar + folder.Name;
        }

        public FileInfo GetMostRecentlyModifiedFileInPath(string path)
        {
            var fullPath = Full(path);
            if (!Directory.Exists(fullPath))
            {
                return null;
            }
            return new DirectoryInfo(fullPath).GetFiles().OrderByDescending(x => x.LastWriteTimeUtc).FirstOrDefault();
        }

        public void SetLastWriteTimeOnDirectory(string localPath, DateTime dateTime)
        {
            // Sets the time that GetMostRecentlyModifiedFolderByRoot orders by, so a folder can be
            // made the newest without writing into it.
            Directory.SetLastWriteTime(Full(localPath), dateTime);
        }

        public Texture2D LoadAvatarImage(string folderName)
        {
            // The 300 by 300 texture is what comes back when there is no avatar file; LoadImage
            // resizes it to the image it loads.
            var avatar = new Texture2D(300, 300);
            var localPath = string.Format(AVATAR_PATH_FORMAT, folderName);
            if (FileOrDirectoryExists(localPath))
            {
                avatar.LoadImage(ReadBinary(localPath));
            }
            return avatar;
        }

        private static string Full(string localPath)
        {
            // Path.Combine returns localPath unchanged when it is rooted, so absolute paths bypass
            // the data root.
            return Path.Combine(Application.persistentDataPath, localPath);
        }

        private static string FullForWriting(string localPath)
        {
            var fullPath = Full(localPath);
            // Creates the parent folder so that the write that follows does not fail on a missing
            // directory.
            Directory.CreateDirectory(Path.GetDirectoryName(fullPath));
            return fullPath;
        }
    }
}
