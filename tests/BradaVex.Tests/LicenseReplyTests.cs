/*
 * Checks how XmlSerializer reads the licensing reply types and how LicenseData compares. Elements
 * named differently from their properties must still map to them, absent elements must leave null
 * or default values, and LicenseData equality and hash code must depend on Type alone,
 * case-sensitively.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using BradaVex.Licensing.Data;
using Xunit;

namespace BradaVex.Tests
{
    public class LicenseReplyTests
    {
        /// <summary>
        /// Deserializes an XML string as T; the reader is disposed when the call returns.
        /// </summary>
        private static T Read<T>(string xml)
        {
            using (var reader = new StringReader(xml))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }

        [Fact]
        public void UserLicenseData_ReadsRenamedElementsAndLeavesAbsentOnesNull()
        {
            // The XML spells the elements AutorizationToken and LicenseType, which must land in
            // AuthorizationToken and Type.
            var reply = Read<UserLicenseData>(
                "<UserLicenseData>" +
                "<LoginInfoResponse><AutorizationToken>3f2504e0-4f89-11d3-9a0c-0305e82c3301</AutorizationToken><Id>42</Id></LoginInfoResponse>" +
                "<LicenseInfoResponse><LicenseType>Enterprise</LicenseType><ExpirationDate>2027-12-31T00:00:00</ExpirationDate><DaysLeft>5</DaysLeft></LicenseInfoResponse>" +
                "</UserLicenseData>");

            Assert.Equal(new Guid("3f2504e0-4f89-11d3-9a0c-0305e82c3301"), reply.LoginInfoResponse.AuthorizationToken);
            Assert.Equal(42, reply.LoginInfoResponse.Id);
            Assert.Equal(LicenseType.Enterprise, reply.LicenseInfoResponse.Type);
            Assert.Equal(new DateTime(2027, 12, 31), reply.LicenseInfoResponse.ExpirationDate);
            Assert.Equal(5, reply.LicenseInfoResponse.DaysLeft);
            // NextPaymentDate and UserInfoResponse are absent from the XML, so both must stay
            // null.
            Assert.Null(reply.LicenseInfoResponse.NextPaymentDate);
            Assert.Null(reply.UserInfoResponse);
        }

        [Fact]
        public void UpdateInfoResponse_AbsentElementsKeepTheirDefaults()
        {
            var reply = Read<UpdateInfoResponse>("<UpdateInfoResponse><VersionNumber>1.16.6.4</VersionNumber></UpdateInfoResponse>");

            Assert.Equal("1.16.6.4", reply.VersionNumber);
            // Only VersionNumber is given, so the other two properties keep whatever values the
            // type starts with: Unknown and Recommended.
            Assert.Equal(ProductVersionType.Unknown, reply.ProductVersionType);
            Assert.Equal(UpdateSeverity.Recommended, reply.UpdateSeverity);
        }

        [Fact]
        public void LicenseData_IsEqualByTypeAlone()
        {
            // The two objects differ in ExpiredDate and Features, yet must be equal because both
            // have Type "Pro".
            var pro = new LicenseData { Type = "Pro", ExpiredDate = new DateTime(2027, 1, 1) };
            var otherPro = new LicenseData { Type = "Pro", Features = new Dictionary<string, object> { { "Seats", 5 } } };

            Assert.True(pro.Equals(otherPro));
            Assert.True(pro.Equals((object)otherPro));
            Assert.Equal(pro.GetHashCode(), otherPro.GetHashCode());
            // "pro" against "Pro" is unequal, so the comparison is case-sensitive.
            Assert.False(pro.Equals(new LicenseData { Type = "pro" }));
            Assert.False(pro.Equals((LicenseData)null));
            Assert.False(pro.Equals("Pro"));
        }

        [Fact]
        public void LicenseData_WithNullType_EqualsOnlyNullType()
        {
            var none = new LicenseData();

            Assert.True(none.Equals(new LicenseData()));
            // A null Type hashes to 0 and equals only another null Type, in either direction.
            Assert.Equal(0, none.GetHashCode());
            Assert.False(none.Equals(new LicenseData { Type = "Pro" }));
            Assert.False(new LicenseData { Type = "Pro" }.Equals(none));
        }
    }
}
