/*
 * Categories for web request errors; Undefined is the zero default.
 */
namespace NorleTia.ErrorHandling
{
    public enum WWWErrorType
    {
        Undefined,
        SQLSTATE,
        InvalidRequest,
        BadInternet,
        BadBundle
    }
}
