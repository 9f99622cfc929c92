namespace Helpshift {
    /// <summary>
    /// This enum describes the different failure reason for user authentication failure.
    /// </summary>
    public enum HelpshiftAuthFailureReason {
        /// <summary>
        /// Members take implicit values from zero in declaration order, so reordering changes them.
        /// </summary>
        AUTH_TOKEN_NOT_PROVIDED,

        INVALID_AUTH_TOKEN
    }
}
