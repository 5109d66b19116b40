/*
 * A modal prompt: the caller sets Question and an initial Answer before showing it, Window_Loaded
 * copies them into the controls, and OK writes the edited text back to Answer and sets
 * DialogResult to true.
 */
using System.Windows;
using System.Windows.Controls;

namespace Lorrenia.BizComponents
{
    /// <summary>
    /// InputDialog.xaml 的交互逻辑
    /// </summary>
    public partial class InputDialog : Window
    {
        public InputDialog ()
        {
            InitializeComponent();
        }

        public string Question { get; set; }
        public string Answer { get; set; }

        #region WindowHandler
        private void Window_Loaded ( object sender, RoutedEventArgs e )
        {
            txbQuestion.Text = Question;
            txtAnswer.Text = Answer;
            txtAnswer.Focus();
            txtAnswer.SelectAll();
        }
        #endregion

        #region ButtonEventHandler
        private void btnOK_Click ( object sender, RoutedEventArgs e )
        {
            // Answer keeps its initial value unless OK is pressed.
            this.Answer = this.txtAnswer.Text;
            this.DialogResult = true;
        }
        #endregion
    }
}
