using System.Diagnostics.CodeAnalysis;
using GalaSoft.MvvmLight;
using BradaVex.Bootstrapper.Managed.Data;
using BradaVex.Bootstrapper.Managed.Model;

namespace BradaVex.Bootstrapper.Managed.ViewModels
{
    /// <summary>
    ///     ViewModel for the uninstall options page.
    /// </summary>
    internal class UninstallOptionsViewModel : BaseWizardViewModel
    {
        /// <summary>
        ///     The model.
        /// </summary>
        private BootstrapperModel model;

        #region Public properties

        /// <summary>
        /// should the user settings be removed as well during the uninstall action.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [should remove user settings]; otherwise, <c>false</c>.
        /// </value>
        public bool ShouldRemoveUserSettings
        {
            get
            {
                return model.ShouldRemoveUserSettings;
            }

            set
            {
                // The value lives in the shared model, not in this page, so it persists for as
                // long as that model does. This page never changes CanProceed, so it keeps the
                // base default unless set elsewhere.
                if (model.ShouldRemoveUserSettings != value)
                {
                    model.ShouldRemoveUserSettings = value;
                    RaisePropertyChanged(() => ShouldRemoveUserSettings);
                }
            }
        }
        
        #endregion



        /// <summary>
        ///     Initializes a new instance of the <see cref="UninstallOptionsViewModel" /> class.
        /// </summary>
        /// <param name="canProceedChangedHandler">The can proceed changed handler.</param>
        /// <param name="canGoBackChangedHandler">The can go back changed handler.</param>
        [SuppressMessage("Microsoft.Ordering",
            "SA1202:ElementsMustBeOrderedByAccess",
            Justification = "Overriding the default ctor.")]
        public UninstallOptionsViewModel(System.EventHandler canProceedChangedHandler,
                                         System.EventHandler canGoBackChangedHandler,
                                         BootstrapperModel model)
            : base(canProceedChangedHandler, canGoBackChangedHandler)
        {
            this.model = model;
            // Constructing this page overwrites any uninstall action already in the model with
            // Uninstall, and raises no change notification. Creating it after the action selection
            // page discards that page's choice.
            this.model.UninstallAction = UninstallActionEnum.Uninstall;
        }
    }
}
