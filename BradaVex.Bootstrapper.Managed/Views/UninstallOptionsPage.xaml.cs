/*
 * Uninstall options page that allows the wizard to move forward as soon as it loads.
 */
namespace BradaVex.Bootstrapper.Managed.Views
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for UninstallOptionsPage.xaml
    /// </summary>
    public partial class UninstallOptionsPage : Page
    {
        public UninstallOptionsPage()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Expects the DataContext to be a BaseWizardViewModel; enabling CanProceed here lets the
        /// user proceed without any choice being required.
        /// </summary>
        private void OnPageLoaded(object sender, RoutedEventArgs e)
        {
            (this.DataContext as BaseWizardViewModel).CanProceed = true;
        }
    }
}
