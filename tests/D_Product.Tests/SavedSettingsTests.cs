using Lorrenia.BizComponents;
using Lorrenia.Helpers;
using Xunit;

namespace D_Product.Tests
{
    /// <summary>The saved login info as App and SaveSettings use it, and the run-at-logon entry.</summary>
    public class SavedSettingsTests
    {
        public SavedSettingsTests()
        {
            Assert.True(HSSL.InitializeAsymPublicEncoder());
        }

        [Fact]
        public void EncryptedLoginInfo_ComesBackWholeInALaterRun_WithoutThePasswordInTheText()
        {
            var loginInfo = new LoginInfo { AccountNo = "20260001", Password = "s3cret-Pass", AutoLogin = true };

            string text = HSSL.EncryptModel(loginInfo);
            // A later run opens the same user's key again.
            Assert.True(HSSL.InitializeAsymPublicEncoder());
            LoginInfo saved = HSSL.DecryptModel<LoginInfo>(text, true);

            Assert.DoesNotContain("s3cret-Pass", text);
            Assert.Equal("20260001", saved.AccountNo);
            Assert.Equal("s3cret-Pass", saved.Password);
            Assert.True(saved.AutoLogin);
        }

        [Theory]
        [InlineData("")]
        [InlineData("not a saved login")]
        public void DecryptModel_OfAnEmptyOrUndecryptableText_GivesAUsableLoginInfo(string text)
        {
            LoginInfo loginInfo = HSSL.DecryptModel<LoginInfo>(text, true);

            Assert.NotNull(loginInfo);
            Assert.Null(loginInfo.AccountNo);
            Assert.False(loginInfo.AutoLogin);
        }

        [Fact]
        public void SetStartupWithOS_WritesTheEntryGetStartupWithOSReads_AndRemovesItWithFalse()
        {
            HAssembly.InitAttributes();

            HApp.SetStartupWithOS(true);
            Assert.True(HApp.GetStartupWithOS());

            HApp.SetStartupWithOS(false);
            Assert.False(HApp.GetStartupWithOS());
        }
    }
}
