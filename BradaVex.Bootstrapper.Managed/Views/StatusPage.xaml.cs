/*
 * Status page whose view model is asked to refresh its status whenever the page loads.
 */
namespace BradaVex.Bootstrapper.Managed.Views
{
    using System.Windows;
    using System.Windows.Controls;
    using ViewModels;

    /// <summary>
    /// Interaction logic for StatusPage.xaml
    /// </summary>
    public partial class StatusPage : Page
    {
        public StatusPage()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The DataContext has to be a StatusViewModel at load time; otherwise the cast yields null
        /// and the call throws.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            (this.DataContext as StatusViewModel).RefreshStatus();
        }
    }
}
