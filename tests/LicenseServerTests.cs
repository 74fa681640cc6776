using System;
using System.Data;
using System.IO;
using System.Net;
using AllaNor;
using Xunit;

namespace Security.Tests
{
    // Against the refusing registration server stand-in that ./run.sh starts.
    public class LicenseServerTests
    {
        [Fact]
        public void RegisteringIsRefusedShowsTheErrorAndWritesNoFile()
        {
            PRIBEVIO license = new PRIBEVIO();
            // These files are compared after the call to show that no licence file was added.
            string[] before = Directory.GetFiles(license.showExecutingDirectory(), "*.xml");
            using (Dialogs dialogs = new Dialogs())
            {
                Assert.False(license.RegisterLicense("registertest", Guid.NewGuid().ToString().ToUpper()));
                Assert.Equal(new[] { Dialogs.RegistrationError }, dialogs.Messages);
            }
            Assert.False(license.IsLicensed);
            Assert.Equal(before, Directory.GetFiles(license.showExecutingDirectory(), "*.xml"));
        }

        [Theory]
        [InlineData("3", "2")]
        [InlineData("0", "0")]
        public void RefusedValidationCountsTheAttemptsDownAndWritesTheFileEncoded(string attempts, string attemptsLeft)
        {
            PRIBEVIO license = new PRIBEVIO();
            string file = Path.Combine(license.showExecutingDirectory(), "validatetest.xml");
            try
            {
                using (new Dialogs())
                {
                    Assert.False(license.CheckLicense("validatetest"));
                }
                // aInt is held as a string. Tracing the InlineData, "3" becomes "2", and "0" stays
                // "0".
                license.aInt = attempts;
                license.ValidateLicenseWithServer();
                Assert.Equal(attemptsLeft, license.aInt);
                Assert.False(license.IsLicensed);
                DataTable written = new DataTable();
                written.ReadXml(file);
                // The stored value differs from the plain count, and EncryptDecrypt, which is its
                // own inverse, gives the count back.
                Assert.NotEqual(attemptsLeft, written.Rows[0]["aInt"]);
                Assert.Equal(attemptsLeft, PRIBEVIO.EncryptDecrypt(written.Rows[0]["aInt"].ToString()));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void UnreachableServerGivesTheWebExceptionsMessage()
        {
            IWebProxy proxy = WebRequest.DefaultWebProxy;
            // Nothing listens on loopback port 1, and WebClient uses this default proxy, so every
            // request fails.
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:1");
            try
            {
                WebException refused = Assert.Throws<WebException>(() => new WebClient().DownloadString("http://www.registration.example/"));
                // SOLLAVOWebRequest returns the exception message instead of throwing, so it
                // matches the one thrown by the direct WebClient call.
                Assert.Equal(refused.Message, new PRIBEVIO().SOLLAVOWebRequest("validate", "CID", "MID", "MName"));
            }
            finally
            {
                WebRequest.DefaultWebProxy = proxy;
            }
        }
    }
}
