// Stand-in for System.DirectoryServices, which runs on Windows only: a plain directory whose path is a
// text file of "user password" lines. Reading NativeObject binds when the pair is there and throws when
// the directory refuses it, or when there is no such file (as for a server that can't be reached).
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace System.DirectoryServices
{
    public enum AuthenticationTypes
    {
        Secure = 1
    }

    public class DirectoryEntry : IDisposable
    {
        private readonly string path;
        private readonly string username;
        private readonly string password;

        public DirectoryEntry(string path, string username, string password, AuthenticationTypes authenticationType)
        {
            this.path = path;
            this.username = username;
            this.password = password;
        }

        public object NativeObject
        {
            get
            {
                if (!File.Exists(path))
                {
                    throw new COMException("The server is not operational.");
                }
                bool found = File.ReadAllLines(path).Any(line => line.Trim() == username + " " + password);
                if (!found)
                {
                    throw new COMException("The directory refused the user name or password.");
                }
                return this;
            }
        }

        public void Dispose()
        {
            // a file-backed entry holds nothing open
        }
    }
}
