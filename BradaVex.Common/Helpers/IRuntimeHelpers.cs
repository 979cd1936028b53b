namespace BradaVex.Common.Helpers
{
    /// <summary>
    /// Helper methods interface
    /// </summary>
    public interface IRuntimeHelpers
    {
        /// <summary>
        /// Computes the hash of a file
        /// </summary>
        /// <param name="file">Full path of the file</param>
        /// <returns>string</returns>
        string GetFileHash(string file);

        /// <summary>
        /// Formats the downloaded bytes to a user friendly string
        /// </summary>
        /// <param name="bytes">bytes to be converted as a string (ex. KB, MB, GB etc.)</param>
        string FormatBytes(ulong bytes);
    }
}
