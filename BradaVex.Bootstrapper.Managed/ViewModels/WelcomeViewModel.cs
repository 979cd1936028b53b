using System;
using System.Diagnostics.CodeAnalysis;
using BradaVex.Bootstrapper.Managed.Model;

namespace BradaVex.Bootstrapper.Managed.ViewModels
{
    /// <summary>
    ///     ViewModel for the Welcome Page. It gets the product's MSI before the flow is chosen.
    /// </summary>
    internal class WelcomeViewModel : BaseWizardViewModel
    {
        /// <summary>
        ///     The model.
        /// </summary>
        private BootstrapperModel model;

        /// <summary>
        ///     Occurs when navigation is requested.
        /// </summary>
        private EventHandler requestNavigation;

        /// <summary>
        ///     Initializes a new instance of the <see cref="WelcomeViewModel" /> class.
        /// </summary>
        /// <param name="canProceedChangedHandler">The can proceed changed handler.</param>
        /// <param name="canGoBackChangedHandler">The can go back changed handler.</param>
        /// <param name="navigationRequestedHandler">The navigation requested handler.</param>
        /// <param name="model">The model.</param>
        [SuppressMessage("Microsoft.Ordering",
            "SA1202:ElementsMustBeOrderedByAccess",
            Justification = "Overriding the default ctor.")]
        public WelcomeViewModel(System.EventHandler canProceedChangedHandler,
                                System.EventHandler canGoBackChangedHandler,
                                System.EventHandler navigationRequestedHandler,
                                BootstrapperModel model)
            : base(canProceedChangedHandler, canGoBackChangedHandler)
        {
            this.model = model;
            this.requestNavigation += navigationRequestedHandler;
        }

        /// <summary>
        ///     Downloads the MSI. Success lets the user go on; failure asks for the status page (sender
        ///     true), which shows the model's error message.
        /// </summary>
        public async void DownloadMsi()
        {
            if (await model.DownloadMsi())
            {
                CanProceed = true;
            }
            else
            {
                requestNavigation(true, EventArgs.Empty);
            }
        }
    }
}
