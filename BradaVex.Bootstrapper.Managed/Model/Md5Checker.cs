/*
 * Checks files against MD5 checksums, either passed per call or looked up in a list loaded by
 * Init. Init must run before the one-argument IsFileCorrupted, which indexes the shared dictionary
 * by bare file name. Both checks hash the file with GetFileMd5Hash and compare the hex strings
 * ignoring case.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using BradaVex.Bootstrapper.Managed.Interfaces;

namespace BradaVex.Bootstrapper.Managed.Model
{
    public class Md5Checker : IMd5Checker
    {
        private static Dictionary<string, string> _dictionary;

        public void Init(string filename)
        {
            try
            {
                // _dictionary is static, so only the first Init in a process that reads its list
                // whole loads one; later filenames are ignored.
                if (_dictionary != null)
                {
                    return;
                }
                var dictionary = new Dictionary<string, string>();

                var md5ListLines = File.ReadAllLines(filename);
                foreach (var line in md5ListLines)
                {
                    // Each line is expected as "hash name" separated by a space; a line with no
                    // space throws IndexOutOfRangeException, and a repeated name makes Add throw,
                    // both logged and rethrown below.
                    var parts = line.Split(' ');
                    dictionary.Add(parts[1], parts[0]);
                }
                // Assigned only after every line parses, so a failed load leaves the field null
                // and a later Init tries again.
                _dictionary = dictionary;
            }
            catch (Exception exc)
            {
                Logger.LogErrorFormat(exc.ToString());
                throw;
            }
        }

        public bool IsFileCorrupted(string fileName)
        {
            // The directory is dropped before lookup, e.g. C:\x\setup.msi is looked up as
            // setup.msi; a name missing from the list throws KeyNotFoundException.
            return !File.Exists(fileName) || !GetFileMd5Hash(fileName).Equals(_dictionary[Path.GetFileName(fileName)], StringComparison.OrdinalIgnoreCase);
        }

        public bool IsFileCorrupted(string fileName, string md5Hash)
        {
            return !File.Exists(fileName) || !GetFileMd5Hash(fileName).Equals(md5Hash, StringComparison.OrdinalIgnoreCase);
        }

        public string GetFileMd5Hash(string filename)
        {
            using (var md5 = MD5.Create())
            {
                using (var stream = File.OpenRead(filename))
                {
                    return ByteArrayToString(md5.ComputeHash(stream));
                }
            }
        }

        private string ByteArrayToString(byte[] bytes)
        {
            var sb = new StringBuilder(bytes.Length * 2);

            foreach (var b in bytes)
            {
                // Two lowercase hex digits per byte, so the 16-byte MD5 hash becomes a
                // 32-character string.
                sb.AppendFormat("{0:x2}", b);
            }

            return sb.ToString();
        }
    }
}
