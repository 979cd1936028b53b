using System.Diagnostics.CodeAnalysis;
using GalaSoft.MvvmLight;
using BradaVex.Bootstrapper.Managed.Data;
using BradaVex.Bootstrapper.Managed.Model;

namespace BradaVex.Bootstrapper.Managed.ViewModels
{
    /// <summary>
    ///     ViewModel for the uninstall action selection page.
    /// </summary>
    internal class UninstallActionSelectionViewModel : BaseWizardViewModel
    {
        /// <summary>
        ///     The model.
        /// </summary>
        private BootstrapperModel model;

        #region Public properties

        /// <summary>
        ///     The selected uninstall action (e.g. uninstall all optional components, or select...)
        /// </summary>
        /// <value>
        ///     The selected action
        /// </value>
        public UninstallActionEnum SelectedAction
        {
            get
            {
                // No default is set here; the initial selection is whatever the shared model
                // already holds.
                return model.UninstallAction;
            }

            set
            {
                if (model.UninstallAction != value)
                {
                    model.UninstallAction = value;
                    RaisePropertyChanged(() => SelectedAction);
                    // CanProceed is rechecked against the model on every change. Because the
                    // enum's numeric value becomes the page step, renumbering UninstallActionEnum
                    // changes which page follows.
                    CanProceed = model.IsUninstallActionValid;

                    // map the enum values so the next page is to either confirm all or select components to uninstall
                    NextPageIncrement = (int)model.UninstallAction;
                }
            }
        }

        #endregion

        /// <summary>
        ///     Initializes a new instance of the <see cref="UninstallActionSelectionViewModel" /> class.
        /// </summary>
        /// <param name="canProceedChangedHandler">The can proceed changed handler.</param>
        /// <param name="canGoBackChangedHandler">The can go back changed handler.</param>
        [SuppressMessage("Microsoft.Ordering",
            "SA1202:ElementsMustBeOrderedByAccess",
            Justification = "Overriding the default ctor.")]
        public UninstallActionSelectionViewModel(System.EventHandler canProceedChangedHandler,
                                                 System.EventHandler canGoBackChangedHandler,
                                                 BootstrapperModel model)
            : base(canProceedChangedHandler, canGoBackChangedHandler)
        {
            // Shared model: setting SelectedAction writes straight into it, visible to every other
            // page holding the same instance.
            this.model = model;
        }
    }
}
