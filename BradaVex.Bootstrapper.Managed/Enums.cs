namespace BradaVex.Bootstrapper.Managed
{
    /// <summary>
    /// Specifies the direction in which the progress goes.
    /// </summary>
    enum ProgressDirection
    {
        Forward = 0,
        Backward
    };

    /// <summary>
    /// Specifies the kind of the current progress, which is the subject
    /// of the processing (installation, downloading of files).
    /// </summary>
    enum InstallStep
    {
        Execution = 0,
        Preparing
    };

    /// <summary>
    /// Specifies the type of the action, which is being executed during
    /// the installation, downloading and uninstallation.
    /// </summary>
    enum ProgressRecordType
    {
        /// <summary>
        /// Members take 0 to 3 in declaration order, so inserting one shifts the later values.
        /// </summary>
        Reset = 0,
        ActionType,
        Ticks,
        ActionTotal
    }

    /// <summary>
    /// Specifies what is the data which validates the progress - 
    /// either explicitly specified data, or data received from the "ActionData" messages.
    /// </summary>
    enum ActionProgressType
    {
        Explicit = 0,
        ByActionData
    };

    /// <summary>
    /// Values are explicit so the numbers stay stable if members are reordered; Unknown = 0 is the
    /// default of an unset field.
    /// </summary>
    public enum ProductVersionType
    {
        Unknown = 0,
        Release = 1,
        RC = 2,
        Alpha = 3
    };
}
