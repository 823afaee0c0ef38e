namespace ChameleonCmmLib.Interfaces
{
    /// <summary>
    /// The value is the code an error reply carries to the application.
    /// </summary>
    public enum IErrorCode
    {
        UNKNOWN = 0,
        ESTOP,
        SECURITY_CHALLENGE,
        NEED_DCC_MODE,
        MISSED_PART,
        COLLISION,
        NOT_HOMED,
        AXIS_LIMITS,
        PROBE_NOT_ARMED,
        INVALID_COMMAND,
        NOT_INITIALIZED,
    }
}
