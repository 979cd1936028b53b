namespace BradaVex.Bootstrapper.Managed.Views
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for InstallOptionsPage.xaml
    /// </summary>
    public partial class InstallOptionsPage : Page
    {
        public InstallOptionsPage()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Allows proceeding on every load. The DataContext must be a BaseWizardViewModel.
        /// </summary>
        private void OnPageLoaded(object sender, RoutedEventArgs e)
        {
            (this.DataContext as BaseWizardViewModel).CanProceed = true;
        }
    }
}
