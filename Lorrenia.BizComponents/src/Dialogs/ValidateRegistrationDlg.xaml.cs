using System;
using System.Globalization;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Documents;
using Lorrenia.Helpers;

namespace Lorrenia.BizComponents.Dialogs
{
    /// <summary>
    /// ValidateRegistrationDlg.xaml 的交互逻辑：向厂商网站验证电子邮箱地址的注册
    /// </summary>
    public partial class ValidateRegistrationDlg : Window
    {
        public ValidateRegistrationDlg()
        {
            InitializeComponent();
        }

        /// <summary>产品主页在网站上的相对地址</summary>
        public string ProductRelativeURL { get; set; }

        /// <summary>注册说明在网站上的相对地址</summary>
        public string RegistrationIllustrationURL { get; set; }

        /// <summary>注册用户信息：打开前可预填电子邮箱地址，验证通过后为已注册的用户</summary>
        public UserProfile UserProfile { get; set; }

        /// <summary>验证通过后为注册的截止日期</summary>
        public DateTime? Deadline { get; private set; }

        #region WindowHandler
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            hlkProduct.Tag = ProductRelativeURL;
            hlkRegistrationIllustration.Tag = RegistrationIllustrationURL;
            txtEmailAddress.Text = UserProfile?.EmailAddress;
            txtEmailAddress.Focus();
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            HWebsite.Open((string)((Hyperlink)sender).Tag);
        }

        private async void btnOK_Click(object sender, RoutedEventArgs e)
        {
            await ValidateAsync();
        }
        #endregion

        /// <summary>
        /// 向网站验证所填电子邮箱地址的注册：通过则设置结果并关闭对话框；拒绝则显示网站的消息，对话框不关闭
        /// </summary>
        /// <remarks>
        /// 请求：GET 网站基地址/registration/check?email=电子邮箱地址&amp;product=程序名称；
        /// 应答：200 时正文为截止日期（yyyy-MM-dd），其他状态时正文为拒绝的消息。
        /// </remarks>
        protected async Task ValidateAsync()
        {
            string emailAddress = txtEmailAddress.Text.Trim();
            if (emailAddress.Length == 0)
            {
                MessageBox.Show(this, "电子邮箱地址不能为空！", Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                txtEmailAddress.Focus();
                return;
            }

            btnOK.IsEnabled = false;
            try
            {
                using (var client = new HttpClient())
                using (HttpResponseMessage response = await client.GetAsync(HWebsite.GetURL(
                    "/registration/check?email=" + Uri.EscapeDataString(emailAddress) + "&product=" + Uri.EscapeDataString(HAssembly.Name))))
                {
                    string body = (await response.Content.ReadAsStringAsync()).Trim();
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        MessageBox.Show(this, body, Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                        return;
                    }

                    Accept(new UserProfile { EmailAddress = emailAddress }, DateTime.ParseExact(body, "yyyy-MM-dd", CultureInfo.InvariantCulture));
                }
            }
            catch (HttpRequestException ex)
            {
                HException.ShowAllExceptions(ex, Title, MessageBoxImage.Error);
            }
            catch (TaskCanceledException)
            {
                MessageBox.Show(this, "网络连接超时！", Title, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            finally
            {
                btnOK.IsEnabled = true;
            }
        }

        /// <summary>
        /// 注册验证通过：设置用户信息与截止日期，关闭对话框
        /// </summary>
        protected virtual void Accept(UserProfile userProfile, DateTime deadline)
        {
            UserProfile = userProfile;
            Deadline = deadline;
            DialogResult = true;
        }
    }
}
