/*
 * Agreement text and enrollment flags held as public fields rather than properties, with Type
 * taking an EnrollType value.
 */
namespace DeviceBanking.DTO
{
    public class UserAgreement
    {
        public bool AgreementRequired;
        public bool Enrolled;
        public bool Approved;
        public bool Delay;
        public bool AllowRemoteEnroll;
        public bool AutoRegisterUser;
        public string AgreementTitle;
        public string AgreementText;
        public string CheckboxText;
        public EnrollType Type;
    }
}
