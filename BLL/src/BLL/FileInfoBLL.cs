using System;
using System.IO;

namespace BLL
{
    public class FileInfoBLL
    {
        /// <summary>
        /// 判断是否已经有缓存
        /// </summary>
        /// <param name="fileId">文件Id</param>
        /// <returns>是否存在缓存</returns>
        public bool hasFileCache(string fileId)
        {
            string path = fileCachePath();
            // The first two characters of the Id name the cache subfolder, so an Id of "ab12" is
            // looked up as "ab/ab12". An Id shorter than two characters makes Substring throw
            // ArgumentOutOfRangeException, and a null Id throws NullReferenceException.
            string _cache = fileId.Substring(0,2);
            path = path + _cache + Path.DirectorySeparatorChar + fileId;
            return File.Exists(path);
        }


        public string fileCachePath()
        {
            string path = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
            // ApplicationBase may or may not end with a separator. Without this check the folder
            // name would be run on without a separator.
            if (!path.EndsWith(Path.DirectorySeparatorChar))
                path += Path.DirectorySeparatorChar;
            path += "FileServerCache" + Path.DirectorySeparatorChar;
            return path;
        }

    }
}
