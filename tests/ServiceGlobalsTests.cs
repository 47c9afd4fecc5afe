/*
 * Tests the program-wide static state: the licence modes in LicenseInfo, the INI helpers in
 * Globals that behave like Windows profile-file calls, and the ErrorInfo error list. LicenseInfo
 * and ErrorInfo are static and shared by every test that touches them. So a test that changes a
 * licence mode puts it back in a finally block, and the error test measures counts relative to
 * what it added.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Xunit;

namespace PriviTro.Tests
{
    public class ServiceGlobalsTests
    {
        [Fact]
        public void TheLicenceIsInvalidWithoutTheLicenceLibrary()
        {
            // Init is expected to reset the licence modes; without the licence library both the
            // base and conference modes come out Invalid, and the conference module then counts as
            // unlicensed.
            LicenseInfo.Init();
            Assert.Equal(LicenseType.Invalid, LicenseInfo.BaseMode);
            Assert.Equal(LicenseType.Invalid, LicenseInfo.OptionConferenceMode);
            Assert.False(LicenseInfo.IsConferenceModuleLicensed);
        }

        [Fact]
        public void AModuleIsLicensedWhenValidOrEvaluatedBeforeItsExpiry()
        {
            // The finally block restores the conference mode to Invalid, so this test's changes to
            // the static licence state don't reach other tests.
            try
            {
                LicenseInfo.OptionConferenceMode = LicenseType.Evaluation;
                // Evaluation licenses the module only while the expiration date is still ahead:
                // one day ahead passes, one day back fails.
                LicenseInfo.OptionConferenceExpirationDate = DateTime.Now.AddDays(1);
                Assert.True(LicenseInfo.IsConferenceModuleLicensed);
                LicenseInfo.OptionConferenceExpirationDate = DateTime.Now.AddDays(-1);
                Assert.False(LicenseInfo.IsConferenceModuleLicensed);
                // Valid is expected to license the module even though the date still lies a day in
                // the past; Expired does not.
                LicenseInfo.OptionConferenceMode = LicenseType.Valid;
                Assert.True(LicenseInfo.IsConferenceModuleLicensed);
                LicenseInfo.OptionConferenceMode = LicenseType.Expired;
                Assert.False(LicenseInfo.IsConferenceModuleLicensed);
            }
            finally
            {
                LicenseInfo.OptionConferenceMode = LicenseType.Invalid;
            }
        }

        [Fact]
        public void IniFilesAreReadAndWrittenLikeProfileFiles()
        {
            // A new GUID folder keeps runs apart; the folder doesn't exist yet, and the first
            // write is still expected to succeed.
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "User.ini");
            Assert.True(Globals.WritePrivateProfileStringEx("PostProcessing", "Active", "1", file));
            Assert.True(Globals.WritePrivateProfileStringEx("GroupSet1", "Sales", "1", file));
            // Section and key differ only in case, so this replaces the first entry instead of
            // adding one, and the read below gets "0".
            Assert.True(Globals.WritePrivateProfileStringEx("postprocessing", "active", "0", file));

            var value = new StringBuilder(255);
            // The return value is the number of characters copied, 1 for "0"; a missing key copies
            // the default "9", also 1 character.
            Assert.Equal(1, Globals.GetPrivateProfileStringEx("PostProcessing", "Active", "", value, 255, file));
            Assert.Equal("0", value.ToString());
            Assert.Equal(1, Globals.GetPrivateProfileStringEx("PostProcessing", "Duration", "9", value, 255, file));
            Assert.Equal("9", value.ToString());

            // The buffer is unmanaged memory, so the finally block frees it even when an assertion
            // fails; 32767 is passed as its size limit.
            var buffer = Marshal.AllocCoTaskMem(32767);
            try
            {
                // Strings closed by '\0'; the length leaves out the last '\0'.
                Assert.Equal("PostProcessing\0GroupSet1\0".Length, Globals.GetPrivateProfileSectionNamesEx(buffer, 32767, file));
                // Giving PtrToStringAnsi an explicit length reads past the embedded '\0'
                // characters, so the whole list of names is compared.
                Assert.Equal("PostProcessing\0GroupSet1\0", Marshal.PtrToStringAnsi(buffer, "PostProcessing\0GroupSet1\0".Length));
                // A section's entries come back as "key=value" strings in the same layout; a
                // section that doesn't exist returns 0.
                Assert.Equal("Sales=1\0".Length, Globals.GetPrivateProfileSectionEx("GroupSet1", buffer, 32767, file));
                Assert.Equal(0, Globals.GetPrivateProfileSectionEx("GroupSet2", buffer, 32767, file));
            }
            finally
            {
                Marshal.FreeCoTaskMem(buffer);
            }
        }

        [Fact]
        public void TheErrorListKeepsAnErrorUntilItIsRemovedOrTimesOut()
        {
            // Error keys match without regard to case: added as "ERR:00021", found as "err:00021",
            // with a title looked up from the code.
            ErrorInfo.AddError("ERR:00021", new InvalidOperationException("no database"));
            Assert.Equal("Error connecting to 'CDR' database", ErrorInfo.ErrorList["err:00021"].Title);
            // With the third argument 1, this entry is gone after the 1.1-second sleep, while the
            // first entry, added without it, stays until RemoveError.
            ErrorInfo.AddError("ERR:00201-7", null, 1, "Bridge 7");
            Assert.Equal("Bridge 7", ErrorInfo.ErrorList["ERR:00201-7"].AdvancedDescription);
            // The count is taken after both adds, so a drop of exactly one shows that only the
            // timed entry expired.
            var count = ErrorInfo.NumberOfErrors();

            Thread.Sleep(1100);
            Assert.False(ErrorInfo.ErrorList.ContainsKey("ERR:00201-7"));
            Assert.Equal(count - 1, ErrorInfo.NumberOfErrors());
            ErrorInfo.RemoveError("ERR:00021");
            Assert.False(ErrorInfo.ErrorList.ContainsKey("ERR:00021"));
        }
    }
}
