using System;
using System.IO;
using System.Text;

namespace ChemIntegration.Common
{
    /// <summary>
    /// A file in the temp folder, with the given extension, deleted on Dispose
    /// </summary>
    public class TempFile : IDisposable
    {
        private readonly string _path;

        public TempFile(string ext)
        {
            _path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + "." + ext.TrimStart('.'));
        }

        public TempFile(string ext, string content)
            : this(ext, Encoding.UTF8.GetBytes(content ?? string.Empty))
        {
        }

        public TempFile(string ext, byte[] content)
            : this(ext)
        {
            File.WriteAllBytes(_path, content ?? new byte[0]);
        }

        public string GetPath()
        {
            return _path;
        }

        public byte[] GetBinaryContent()
        {
            return File.Exists(_path) ? File.ReadAllBytes(_path) : null;
        }

        public void Dispose()
        {
            try
            {
                File.Delete(_path);
            }
            catch (IOException)
            {
            }
        }
    }

    /// <summary>
    /// A new folder in the temp folder
    /// </summary>
    public class TempFolder
    {
        public TempFolder()
        {
            FullName = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(FullName);
        }

        public string FullName { get; private set; }
    }
}
