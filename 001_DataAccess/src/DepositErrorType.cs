/*
 * Deposit failure categories, one per stage, plus an unrecognized finalize result.
 */
namespace DataAccess
{
    public enum DepositErrorType
    {
        UserInfo,
        ImageKeyUpload,
        FrontImageUpload,
        BackImageUpload,
        OverLimit,
        Verification,
        Finalize,
        UnknownFinalizeReturn
    }
}
