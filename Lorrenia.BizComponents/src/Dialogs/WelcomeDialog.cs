using System;
using System.Windows;
using System.Windows.Media;
using Lorrenia.Helpers;

namespace Lorrenia.BizComponents.Dialogs
{
    /// <summary>
    /// 欢迎对话框：先以保存的（加密的）注册用户信息验证注册，未通过时由用户填写电子邮箱地址验证
    /// </summary>
    public class WelcomeDialog : ValidateRegistrationDlg
    {
        public WelcomeDialog()
        {
            Title = "欢迎使用" + HAssembly.Title;
            Loaded += WelcomeDialog_Loaded;
        }

        /// <summary>欢迎图片</summary>
        public ImageSource WelcomePictureSource
        {
            get { return imgWelcome.Source; }
            set { imgWelcome.Source = value; }
        }

        /// <summary>检查更新（产品主页）在网站上的相对地址</summary>
        public string CheckUpdateURL
        {
            get { return ProductRelativeURL; }
            set { ProductRelativeURL = value; }
        }

        /// <summary>加密的注册用户信息：打开前为保存的信息，验证通过后为新的信息</summary>
        public string CipherUserProfile { get; set; }

        private async void WelcomeDialog_Loaded(object sender, RoutedEventArgs e)
        {
            hlkProduct.Inlines.Clear();
            hlkProduct.Inlines.Add("检查更新");

            // 先试保存的注册用户信息。
            txtEmailAddress.Text = HSSL.DecryptModel<UserProfile>(CipherUserProfile, true).EmailAddress;
            if (!string.IsNullOrEmpty(txtEmailAddress.Text))
                await ValidateAsync();
        }

        /// <summary>注册验证通过：另加密保存用户信息</summary>
        protected override void Accept(UserProfile userProfile, DateTime deadline)
        {
            CipherUserProfile = HSSL.EncryptModel(userProfile);
            base.Accept(userProfile, deadline);
        }
    }
}
