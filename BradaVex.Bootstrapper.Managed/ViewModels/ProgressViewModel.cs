using System;
using System.Diagnostics.CodeAnalysis;
using BradaVex.Bootstrapper.Managed.Model;

namespace BradaVex.Bootstrapper.Managed.ViewModels
{
    /// <summary>
    ///     View Model Class for Progress Page. This would have the progress information of the installation.
    /// </summary>
    internal class ProgressViewModel : BaseWizardViewModel
    {
        /// <summary>
        ///     The model.
        /// </summary>
        private BootstrapperModel model;

        #region Public properties

        /// <summary>
        ///     Gets the overall action.
        /// </summary>
        /// <value>
        ///     The overall action.
        /// </value>
        public string OverallAction
        {
            get
            {
                // Each getter reads model.Status afresh, so Status must be non-null whenever the
                // page is bound.
                return model.Status.OverallAction;
            }
        }

        /// <summary>
        ///     Gets the overall progress.
        /// </summary>
        /// <value>
        ///     The overall progress.
        /// </value>
        public decimal OverallProgress
        {
            get
            {
                return model.Status.OverallProgress;
            }
        }

        /// <summary>
        ///     Gets the component action.
        /// </summary>
        /// <value>
        ///     The component action.
        /// </value>
        public string ComponentAction
        {
            get
            {
                return model.Status.ComponentAction;
            }
        }

        /// <summary>
        ///     Gets the component progress.
        /// </summary>
        /// <value>
        ///     The component progress.
        /// </value>
        public decimal ComponentProgress
        {
            get
            {
                return model.Status.ComponentProgress;
            }
        }

        /// <summary>
        ///     Gets a value indicating whether the component progress is indeterminate.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this component's progress is indeterminate; otherwise, <c>false</c>.
        /// </value>
        public bool IsComponentProgressIndeterminate
        {
            get
            {
                return model.Status.IsComponentIndeterminate;
            }
        }

        #endregion

        /// <summary>
        ///     Occurs when [request navigation].
        /// </summary>
        private EventHandler requestNavigation;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProgressViewModel"/> class.
        /// </summary>
        /// <param name="canProceedChangedHandler">The can proceed changed handler.</param>
        /// <param name="canGoBackChangedHandler">The can go back changed handler.</param>
        /// <param name="canCancelChangedHandler">Cancel Changed Handler.</param>
        /// <param name="navigationRequestedHandler">The navigation requested handler.</param>
        /// <param name="model">The model.</param>
        [SuppressMessage("Microsoft.Ordering",
            "SA1202:ElementsMustBeOrderedByAccess",
            Justification = "Overriding the default ctor.")]
        public ProgressViewModel(System.EventHandler canProceedChangedHandler,
                                 System.EventHandler canGoBackChangedHandler,
                                 System.EventHandler canCancelChangedHandler,
                                 System.EventHandler navigationRequestedHandler,
                                 BootstrapperModel model)
            : base(canProceedChangedHandler, canGoBackChangedHandler, canCancelChangedHandler)
        {
            this.model = model;
            this.model.StatusChanged += OnStatusChanged;
            this.model.IsCancelDisabledChanged += OnIsCancelDisabledStatusChanged;
            this.model.InstallationCompletedEvent += OnInstallationCompleted;
            // The handler must not be null: requestNavigation has no empty default and is invoked
            // without a check.
            this.requestNavigation += navigationRequestedHandler;
        }

        /// <summary>
        /// Handles the <see cref="InstallationCompletedEvent"/> event.
        /// </summary>
        void OnInstallationCompleted(object sender, EventArgs e)
        {
            // Sender true marks forward navigation after completion; the status page's retry sends
            // false.
            requestNavigation(true, EventArgs.Empty);
        }

        /// <summary>
        /// Handles the IsCancelDisabledStatusChanged event of the model control.
        /// </summary>
        void OnIsCancelDisabledStatusChanged(object sender, EventArgs e)
        {
            // Cancel is the inverse of the model's flag and follows it on every change.
            CanCancel = !model.IsCancelDisabled;
        }

        /// <summary>
        /// Handles the <see cref="StatusChanged" /> event.
        /// </summary>
        private void OnStatusChanged(object sender, EventArgs e)
        {
            // All progress values are re-read from the model on each status change. Next is
            // recomputed too, so it turns on only once the model reports completion.
            RaisePropertyChanged(() => OverallAction);
            RaisePropertyChanged(() => OverallProgress);
            RaisePropertyChanged(() => ComponentAction);
            RaisePropertyChanged(() => ComponentProgress);
            RaisePropertyChanged(() => IsComponentProgressIndeterminate);
            CanProceed = model.InstallationCompleted;
        }

        /// <summary>
        ///     Starts Installation.
        /// </summary>
        public void Start()
        {
            // Subscriptions are made in the constructor, so status, cancel and completion events
            // raised during this call already reach this page.
            model.ExecuteInstaller();
        }
    }
}
