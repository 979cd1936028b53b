/*
 * Prints what a license-server reply file holds: the single argument names an XML file that is
 * deserialized as UserLicenseData, then the user, token, license and e-mail fields are written to
 * the console. A wrong argument count prints usage to standard error and returns 1; success
 * returns 0.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using BradaVex.Licensing.Data;

namespace LicenseReplyExample
{
    /// <summary>
    /// Reads a license-server reply (UserLicenseData) from a file and prints what it holds.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("Usage: LicenseReplyExample REPLY.xml");
                return 1;
            }

            UserLicenseData reply;
            // The file is closed as soon as deserialization ends, before anything is printed.
            using (var stream = File.OpenRead(args[0]))
            {
                reply = (UserLicenseData)new XmlSerializer(typeof(UserLicenseData)).Deserialize(stream);
            }

            var login = reply.LoginInfoResponse;
            var license = reply.LicenseInfoResponse;
            Console.WriteLine("User: {0} {1} (id {2})", login.FirstName, login.LastName, login.Id);
            Console.WriteLine("Token: {0}", login.AuthorizationToken);
            Console.WriteLine("License: {0}", license.Type);
            Console.WriteLine("Expires: {0:yyyy-MM-dd}", license.ExpirationDate);
            // NextPaymentDate is nullable; "none" is printed when the reply has no such date.
            Console.WriteLine("Next payment: {0}", license.NextPaymentDate.HasValue ? license.NextPaymentDate.Value.ToString("yyyy-MM-dd") : "none");
            Console.WriteLine("Active: {0}", license.IsActive);
            Console.WriteLine("Days left: {0}", license.DaysLeft);
            Console.WriteLine("E-mail: {0}", reply.UserInfoResponse.Email);
            return 0;
        }
    }
}
