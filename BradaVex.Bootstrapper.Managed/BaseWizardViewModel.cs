using System;
using GalaSoft.MvvmLight;

/// <summary>
///     BaseWizardViewModel for all the views to derive from. This enforces to have the common behavior for all the views.
/// </summary>
internal abstract class BaseWizardViewModel : ObservableObject
{
    #region Public event, delegates and related members

    /// <summary>
    ///     Occurs when can proceed have changed.
    /// </summary>
    public event EventHandler CanProceedHaveChanged = delegate { };

    /// <summary>
    ///     Occurs when can go back property has changed.
    /// </summary>
    public event EventHandler CanGoBackHaveChanged = delegate { };

    /// <summary>
    ///     Occurs when can cancel has changed.
    /// </summary>
    public event EventHandler CanCancelHaveChanged = delegate { };

    #endregion

    #region Private variables

    /// <summary>
    ///     Variable for CanProceed.
    ///     Raises Property change and event.
    /// </summary>
    private bool canProceed;

    /// <summary>
    ///     Variable for CanGoBack
    ///     Raises property change and event.
    /// </summary>
    private bool canGoBack = true;

    /// <summary>
    ///     Stores the can cancel state, raised event.
    /// </summary>
    private bool canCancel = true;

    /// <summary>
    ///     Stores the increment value for the page to be moved.
    /// </summary>
    private int nextPageIncrement = 1;

    /// <summary>
    ///     should the wizard be closed and installation should be started or not.
    /// </summary>
    private bool shouldFinish = false;

    #endregion

    #region Public properties

    /// <summary>
    ///     Used to leverage binding to the <see cref="WizardFooter" />, only user control is enabled.
    /// </summary>
    public virtual bool CanProceed
    {
        get
        {
            return canProceed;
        }

        set
        {
            // Events fire only on a real change, so handlers see each transition once. These
            // setters raise no PropertyChanged; observers rely on the events.
            if (canProceed != value)
            {
                canProceed = value;
                // Never null, because the event starts with an empty delegate.
                CanProceedHaveChanged(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    ///     Used to leverage binding to the <see cref="WizardFooter" />, only user control is enabled.
    /// </summary>
    public virtual bool CanGoBack
    {
        get
        {
            return canGoBack;
        }

        set
        {
            if (canGoBack != value)
            {
                canGoBack = value;
                CanGoBackHaveChanged(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    ///     Gets or sets a value indicating whether this instance can cancel.
    /// </summary>
    /// <value>
    ///     <c>true</c> if this instance can cancel; otherwise, <c>false</c>.
    /// </value>
    public virtual bool CanCancel
    {
        get
        {
            return canCancel;
        }

        set
        {
            if (canCancel != value)
            {
                canCancel = value;
                CanCancelHaveChanged(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    ///     Gets or sets the next page increment.
    /// </summary>
    /// <value>
    ///     The next page to show.
    /// </value>
    public int NextPageIncrement
    {
        get
        {
            return nextPageIncrement;
        }

        set
        {
            // Raises no event or property change. The value is only read, not observed.
            if (nextPageIncrement != value)
            {
                nextPageIncrement = value;
            }
        }
    }

    /// <summary>
    ///     Gets or sets a value indicating whether this instance is finished.
    /// </summary>
    /// <value>
    ///     <c>true</c> if this instance is finished; otherwise, <c>false</c>.
    /// </value>
    /// <remarks>
    ///     CanProceed states that the wizard can navigate to the next step, where as ShouldFinish states that the wizard should
    ///     finish and start the insatllation.
    /// </remarks>
    public bool ShouldFinish
    {
        get
        {
            return shouldFinish;
        }

        set
        {
            if (shouldFinish != value)
            {
                // Like NextPageIncrement, this raises nothing. Setting it has no effect until
                // someone reads it.
                shouldFinish = value;
            }
        }
    }

    #endregion

    #region Constructor

    /// <summary>
    ///     Initializes a new instance of the <see cref="BaseWizardViewModel" /> class.
    /// </summary>
    /// <param name="canProceedChangedHandler">The can proceed changed handler.</param>
    /// <param name="canGoBackChangedHandler">The can go back changed handler.</param>
    /// <param name="canCancelChangedHandler">Cancel Changed Handler.</param>
    /// <remarks>
    ///     Strictly enforce to set the Handler, that already has a default handler, to allow mocking. If null is passed
    ///     to the constructor then the unit tests would break.
    /// </remarks>
    public BaseWizardViewModel(EventHandler canProceedChangedHandler,
                                    EventHandler canGoBackChangedHandler,
                                    EventHandler canCancelChangedHandler = null)
    {
        // Handlers are added on top of the empty defaults, and a null handler leaves the event
        // unchanged. No handler is called for the initial values (CanProceed false, CanGoBack and
        // CanCancel true), only for later changes.
        CanProceedHaveChanged += canProceedChangedHandler;
        CanGoBackHaveChanged += canGoBackChangedHandler;

        // Pages that omit the cancel handler still raise CanCancelHaveChanged, into the default
        // delegate only.
        if(canCancelChangedHandler != null)
         {
            CanCancelHaveChanged += canCancelChangedHandler;
        }
    }

    #endregion
}
