/*
 * Code-behind for the uninstall action selection page; it only builds the XAML content and adds no
 * logic.
 */
namespace BradaVex.Bootstrapper.Managed.Views
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for UninstallActionSelectionPage.xaml
    /// </summary>
    public partial class UninstallActionSelectionPage : Page
    {
        public UninstallActionSelectionPage()
        {
            this.InitializeComponent();
        }
    }
}
