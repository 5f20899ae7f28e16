/*
 * Codes a DorlariaResult carries: Informational, Success, or ServerError after a caught exception.
 */
namespace service.dorlaria.britevan
{
    public enum StateCode
    {
        Informational = 100,
        Success = 200,
        ServerError = 500
    }
}
