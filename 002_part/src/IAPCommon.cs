/// <summary>
/// Parameterless void callback type, plus error codes where MAX equals five.
/// </summary>
public delegate void PlatformProcedure();

public enum INAPP_ERROR
{
    SKErrorUnknown,
    SKErrorClientInvalid,
    SKErrorPaymentCancelled,
    SKErrorPaymentInvalid,
    SKErrorPaymentNotAllowed,

    MAX,
}
