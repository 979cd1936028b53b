/*
 * Tests Md5Checker on files in a temporary folder. The constructor clears the checker's static
 * hash list by reflection and creates the folder, and Dispose deletes it, so each test starts with
 * no list loaded and leaves no files behind.
 */
using System;
using System.IO;
using System.Reflection;
using BradaVex.Bootstrapper.Managed.Model;
using Xunit;

namespace BradaVex.Tests
{
    public class Md5CheckerTests : IDisposable
    {
        // MD5 of the bytes "setup", upper case where the checker computes lower case.
        private const string SetupHash = "A0F848942CE863CF53C0FA6CC684007D";

        /// <summary>
        /// A random name gives every test instance its own folder.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public Md5CheckerTests()
        {
            // The hash list is static and only the first Init of a process loads one.
            typeof(Md5Checker).GetField("_dictionary", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        private string WriteFile(string name, string text)
        {
            var path = Path.Combine(folder, name);
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void IsFileCorrupted_ChecksAFileByItsNameInTheLoadedList()
        {
            var checker = new Md5Checker();
            var good = WriteFile("good.exe", "setup");
            var bad = WriteFile("bad.exe", "setup");
            // Each list line is a hash, a space and a file name. good.exe matches, bad.exe is
            // listed with zeros so it mismatches, and missing.exe is listed but never written.
            checker.Init(WriteFile("hashes.txt", SetupHash + " good.exe\n00000000000000000000000000000000 bad.exe\n" + SetupHash + " missing.exe"));

            Assert.False(checker.IsFileCorrupted(good));
            Assert.True(checker.IsFileCorrupted(bad));
            // A listed file that does not exist is reported corrupted.
            Assert.True(checker.IsFileCorrupted(Path.Combine(folder, "missing.exe")));
        }

        [Fact]
        public void IsFileCorrupted_ChecksAFileAgainstTheGivenHash()
        {
            var checker = new Md5Checker();
            var file = WriteFile("TheBradaVex.msi", "setup");

            // This overload takes the expected hash directly, so no list is loaded first; a file
            // that does not exist counts as corrupted.
            Assert.False(checker.IsFileCorrupted(file, SetupHash));
            Assert.True(checker.IsFileCorrupted(file, "00000000000000000000000000000000"));
            Assert.True(checker.IsFileCorrupted(Path.Combine(folder, "none.msi"), SetupHash));
        }

        [Fact]
        public void Init_LineWithoutNameThrows()
        {
            // A line holding a hash but no file name makes Init throw IndexOutOfRangeException.
            Assert.Throws<IndexOutOfRangeException>(() => new Md5Checker().Init(WriteFile("hashes.txt", SetupHash)));
        }
    }
}
