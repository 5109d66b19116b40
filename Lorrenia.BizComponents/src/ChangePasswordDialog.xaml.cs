/*
 * A modal window that collects an old and a new password. btnOK_Click runs CheckPassword on the
 * old entry and then on the new one. Each failure shows a warning and returns early. Only when
 * both pass are OldPassword and NewPassword copied from the boxes and DialogResult set to true,
 * which closes the window, so a caller reads them after ShowDialog returns true.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Lorrenia.BizComponents
{
    /// <summary>
    /// ChangePasswordDialog.xaml 的交互逻辑
    /// </summary>
    public partial class ChangePasswordDialog : Window
    {
        public ChangePasswordDialog ()
        {
            InitializeComponent();
        }

        public string OldPassword { get; private set; }
        public string NewPassword { get; private set; }

        #region ButtonEventHandlers
        private void btnOK_Click ( object sender, RoutedEventArgs e )
        {
            // The old entry is checked first, so a bad old password stops before any new-password
            // warning or confirmation prompt.
            if ( !CheckPassword( this.pwbOrgPwd.Password, true ) )
            {
                return;
            }
            if ( !CheckPassword( this.pwbNewPwd1.Password, false ) )
            {
                return;
            }

            // These are the only assignments, so the properties stay null unless OK succeeds.
            this.OldPassword = this.pwbOrgPwd.Password;
            this.NewPassword = this.pwbNewPwd1.Password;
            this.DialogResult = true;
        }

        /// <summary>
        /// With isOrgPwd true only the character rule applies. With false the entry must also match
        /// the confirmation, pass the length rule and be confirmed.
        /// </summary>
        private bool CheckPassword ( string pwd, bool isOrgPwd )
        {
            // For the old entry a generic wrong-password warning is shown instead of naming the
            // character.
            if ( pwd.Contains( '\'' ) || pwd.Contains( ';' ) )
            {
                // When both characters are present, the quote is the one named.
                var err = pwd.Contains( '\'' ) ? "'" : ";";
                if ( isOrgPwd )
                {
                    MessageBox.Show( "原密码错误！", "更改密码", MessageBoxButton.OK, MessageBoxImage.Warning );
                    this.pwbOrgPwd.Focus();
                }
                else
                {
                    MessageBox.Show( $"新密码不能含有“{err}”！", "更改密码", MessageBoxButton.OK, MessageBoxImage.Warning );
                    this.pwbNewPwd1.Focus();
                }
                return false;
            }

            // This compares pwbNewPwd1 rather than pwd, which matches because btnOK_Click passes
            // pwbNewPwd1.Password.
            if ( !isOrgPwd && this.pwbNewPwd1.Password != this.pwbNewPwd2.Password )
            {
                MessageBox.Show( "两次输入的新密码不一致！", "更改密码", MessageBoxButton.OK, MessageBoxImage.Warning );
                this.pwbNewPwd1.Focus();
                return false;
            }

            if ( isOrgPwd )
            {
                return true;
            }
            // A 4-character entry gets the too-short warning, while 0 or 6+ characters reach the
            // OK/Cancel confirmation.
            if ( pwd.Length >= 6 || pwd.Length == 0 )
            {
                string msg = "您确定要更改登录密码吗？";
                MessageBoxResult rlt = MessageBox.Show( msg, "更改密码确认", MessageBoxButton.OKCancel, MessageBoxImage.Question );
                return rlt == MessageBoxResult.Cancel ? false : true;
            }
            else
            {
                MessageBox.Show( "新密码的长度不宜短于6位！", "更改密码", MessageBoxButton.OK, MessageBoxImage.Warning );
                return false;
            }
        }
        #endregion
        #region Window_PasswordBoxes_EventHandlers

        private void Window_Loaded ( object sender, RoutedEventArgs e )
        {
            FocusManager.SetFocusedElement( this, this.pwbOrgPwd );
        }

        private void PasswordBox_GotFocus ( object sender, RoutedEventArgs e )
        {
            PasswordBox pb = sender as PasswordBox;
            // Selecting everything on focus lets the next keystrokes replace a rejected entry.
            pb.SelectAll();
        }

        private void btnResetNewPwd_Click ( object sender, RoutedEventArgs e )
        {
            // Both new boxes are cleared together so the confirmation must be retyped as well.
            this.pwbNewPwd1.Password = this.pwbNewPwd2.Password = null;
            this.pwbNewPwd1.Focus();
        }

        #endregion
    }
}
