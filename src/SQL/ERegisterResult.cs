/*
 * Three possible outcomes of registering a user, as returned by registerPHP.
 */
namespace MiteRix.SQL
{
    public enum ERegisterResult
    {
        succes,
        taken,
        error
    }
}
