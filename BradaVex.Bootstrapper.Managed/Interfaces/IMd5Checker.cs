/*
 * Contract for checking files for corruption, optionally against a supplied MD5 hash.
 */
namespace BradaVex.Bootstrapper.Managed.Interfaces {

    public interface IMd5Checker {
        void Init(string filename);
        bool IsFileCorrupted(string fileName);
        bool IsFileCorrupted(string filePath, string md5Hash);
    }
}
