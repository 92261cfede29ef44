using System.Windows.Controls;

namespace DORVETOR.Views
{
    /// <summary>
    /// The help panel; its text is set per language by the QA control.
    /// </summary>
    public partial class AboutForm : UserControl
    {
        public AboutForm()
        {
            InitializeComponent();
        }
    }
}
