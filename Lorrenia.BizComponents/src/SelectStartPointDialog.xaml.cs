/*
 * Shows a start-up window where the user either creates a new database file or opens an existing
 * one. To create a file, the user picks a location in a save dialog and the template file is
 * copied there. To open one, the user picks it in an open dialog. The constructor stores the
 * captions, template name, folder and filter, and Window_Loaded builds the texts from them.
 * SelectButton_Click sets DbPath and New_Open and then sets DialogResult to true, so callers read
 * those two properties once ShowDialog returns true.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using Lorrenia.Helpers;
using Lorrenia.Windows.Controls;

namespace Lorrenia.BizComponents
{
    /// <summary>
    /// SelectStartPointDialog.xaml 的交互逻辑
    /// </summary>
    public partial class SelectStartPointDialog : Window
    {
        public SelectStartPointDialog(string vDbCaption, string vRawDbName, string vFileDialogFilter, string vRawDbDirPath, bool vIsFullNew)
        {
            DbCaption = vDbCaption;
            RawDbName = vRawDbName;
            FileDialogFilter = vFileDialogFilter;
            RawDbDirPath = vRawDbDirPath;
            IsFullNew = vIsFullNew;

            this.InitializeComponent();
        }

        // 元素 ...................

        public string DbCaption { get; private set; }

        public string RawDbName { get; private set; }

        public string FileDialogFilter { get; private set; }

        public string RawDbDirPath { get; private set; }

        /// <summary>
        /// Picks the texts in Window_Loaded: true shows the company name as the title with a
        /// thank-you message, false shows the product title with a plain prompt.
        /// </summary>
        private bool IsFullNew { get; set; }

        public string DbPath { get; private set; }

        /// <summary>
        /// Stays null until a file is chosen; false means a new file was copied from the template,
        /// true means an existing file was opened.
        /// </summary>
        public bool? New_Open { get; private set; }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (HVistaGlass.IsSupported) HVistaGlass.ExtendGlass(this, -1, -1, -1, -1);

            if (IsFullNew)
            {
                Title = HAssembly.Company;
                txbWelcomeMessage.Text = "感谢选择《" + HAssembly.Title + "》，接下来：";
            }
            else
            {
                Title = HAssembly.Title;
                // The prompt has 8 characters, so PadRight(20) adds 12 trailing spaces.
                txbWelcomeMessage.Text = "请选择一个操作：".PadRight(20);
            }

            txbNew.Text = "创建全新的" + DbCaption;
            txbOpen.Text = "打开已有的" + DbCaption;
        }

        private void SelectButton_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;

            // Every sender not named btnNew is handled as the open button.
            if (btn.Name == "btnNew")
            {
                // 另存为全新数据库文件
                SaveFileDialog dialog = new SaveFileDialog();
                dialog.Title = this.txbNew.Text;
                dialog.Filter = this.FileDialogFilter;
                dialog.OverwritePrompt = true;

                bool? result = dialog.ShowDialog();

                // If the dialog is cancelled, ShowDialog returns false or null, and the window
                // stays open so the user can choose again.
                if (result == true)
                {
                    // 拷贝默认数据库文件到目标位置
                    string SourceFilePath = Path.Combine(RawDbDirPath, RawDbName);

                    try
                    {
                        // Passing true lets the copy replace a file the user has already agreed to
                        // overwrite in the save dialog.
                        File.Copy(SourceFilePath, dialog.FileName, true);
                    }
                    catch (IOException exc)
                    {
                        // Only an IOException is caught here; the method returns before DbPath,
                        // New_Open or DialogResult are set, so the window stays open.
                        MessageBox.Show(exc.Message, HAssembly.Title, MessageBoxButton.OK, MessageBoxImage.Stop);
                        return;
                    }

                    // 设备数据库路径和new_open
                    DbPath = dialog.FileName;
                    New_Open = false;

                    // 表述对话框为确定
                    base.DialogResult = true;
                }
            }
            else
            {
                // 选择打开数据库文件
                OpenFileDialog dialog = new OpenFileDialog();
                dialog.Title = this.txbOpen.Text;
                dialog.Filter = this.FileDialogFilter;
                dialog.Multiselect = false;

                bool? result = dialog.ShowDialog();

                if (result == true)
                {
                    // 设备数据库路径和new_open
                    DbPath = dialog.FileName;
                    // Setting DialogResult next closes this modal window and makes ShowDialog
                    // return true.
                    New_Open = true;

                    // 表述对话框为确定
                    base.DialogResult = true;
                }
            }
        }
    }
}
