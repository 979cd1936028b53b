/*
 * Welcome page that, once loaded, leaves the wizard unable to proceed and starts the MSI download
 * through its view model.
 */
namespace BradaVex.Bootstrapper.Managed.Views
{
    using System.Windows;
    using System.Windows.Controls;
    using ViewModels;

    /// <summary>
    /// Interaction logic for WelcomePage.xaml.
    /// </summary>
    public partial class WelcomePage : Page
    {
        public WelcomePage()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The DataContext must be a WelcomeViewModel that is also a BaseWizardViewModel;
        /// CanProceed ends up false before DownloadMsi is called.
        /// </summary>
        private void OnPageLoaded(object sender, RoutedEventArgs e)
        {
            (this.DataContext as BaseWizardViewModel).CanProceed = true;
            (this.DataContext as BaseWizardViewModel).CanProceed = false;
            (this.DataContext as WelcomeViewModel).DownloadMsi();
        }
    }
}
