/*
 * Modal single-line text prompt: the title defaults to a fixed prompt, Accept sets DialogResult to
 * true so ShowDialog returns true, and ResponseText reads the box's current text.
 */
using System.Windows;

namespace ForcePlatform.Controls
{
    #nullable disable
    public partial class InputDialog : Window
    {
        public string ResponseText => inputTextBox.Text;

        public InputDialog(string title = "Ingrese su nombre")
        {
            InitializeComponent();
            Title = title;
            inputTextBox.Focus();
        }

        private void Accept_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }
    }
    #nullable restore
}
