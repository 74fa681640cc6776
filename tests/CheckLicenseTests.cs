using System;
using System.IO;
using AllaNor;
using Xunit;

namespace Security.Tests
{
    // CheckLicense as a host calls it, with the Register Client dialog answered and the server refusing.
    public class CheckLicenseTests
    {
        [Fact]
        public void NoLicenceFileAndAClientIdRegistersAndIsRefused()
        {
            // A fresh GUID is typed in and Register pressed, so the request reaches the server and
            // its refusal comes back as the single RegistrationError message.
            using (Dialogs dialogs = new Dialogs(Guid.NewGuid().ToString()))
            {
                Assert.False(new PRIBEVIO().CheckLicense("checktest"));
                Assert.Equal("checktest", dialogs.ProductCodeShown);
                Assert.Equal(new[] { Dialogs.RegistrationError }, dialogs.Messages);
            }
        }

        [Fact]
        public void NoLicenceFileAndAMalformedClientIdIsNotValid()
        {
            // A Client ID that is not a GUID gets the invalid-ID text as the only message, with no
            // registration error.
            using (Dialogs dialogs = new Dialogs("not-a-guid"))
            {
                Assert.False(new PRIBEVIO().CheckLicense("checktest"));
                Assert.Equal(new[] { "The Client ID you entered is not valid.\nPlease check the Client ID provided and enter it exactly as provided." }, dialogs.Messages);
            }
        }

        [Fact]
        public void LicenceFileForAnotherMachineIsValidatedAndRegisteredAgainAndRefused()
        {
            PRIBEVIO writer = new PRIBEVIO();
            string file = Path.Combine(writer.showExecutingDirectory(), "filetest.xml");
            DateTime written = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            try
            {
                // No Client ID is given, so Dialogs presses Cancel.
                using (new Dialogs())
                {
                    Assert.False(writer.CheckLicense("filetest"));
                }
                // A refused validation writes filetest.xml, which the second CheckLicense then
                // finds.
                writer.ValidateLicenseWithServer();
                // Setting the write time to a known past value lets the test detect whether the
                // file is written again.
                File.SetLastWriteTimeUtc(file, written);
                using (Dialogs dialogs = new Dialogs())
                {
                    Assert.False(new PRIBEVIO().CheckLicense("filetest"));
                    Assert.Equal(new[] { Dialogs.RegistrationError }, dialogs.Messages);
                }
                // The write time has moved, so the second CheckLicense rewrote the file.
                Assert.NotEqual(written, File.GetLastWriteTimeUtc(file));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
