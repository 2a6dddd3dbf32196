/*
 * Three possible outcomes of a login attempt, as returned by loginPHP.
 */
namespace MiteRix.SQL
{
    public enum ELoginResult
    {
        succes,
        usernameorpasswordincorrect,
        error
    }
}
