/*
 * Names the codes that the wrapper's calls return and that GetErrorString turns into text; a
 * call's outcome is judged by comparing against these values.
 */
namespace Intel.Management.Redirection
{
    /// <summary>The result codes that the native SDK calls return.</summary>
    public enum IMRResult
    {
        /// <summary>
        /// Only this value is set explicitly; the rest count up by one from zero, so
        /// IMR_FEATURE_NOT_SUPPORTED is 14.
        /// </summary>
        IMR_SUCCESS = 0,
        IMR_ALREADY_INITIALIZED,
        IMR_UNSUPPORTED_PROTOCOL_VERSION,
        IMR_ENV_ERROR,
        IMR_INIT_FAILURE,
        IMR_SESSION_ALREADY_USED,
        IMR_SUCCESS_USING_PSK,
        IMR_FAILURE,
        IMR_NOT_CONFIGURE,
        IMR_DEVICE_BUSY,
        IMR_WP_ERROR,
        IMR_FW_NOT_ACTIVE,
        IMR_INVALID_STATE,
        IMR_STORAGE_ADD_FAILED,
        IMR_FEATURE_NOT_SUPPORTED
    }
}
