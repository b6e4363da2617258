/*
 * Enumerations shared by the DTO classes for account, card, login, history, content, screen,
 * bill-pay and alert codes. Many members are assigned from another member, so one number carries
 * several names: Enum.Parse accepts each name, but ToString of that number may return any of them,
 * so compare values, not names. Several enums use explicit numbers that have gaps or start at 1,
 * which leaves 0 or other numbers without a name. Where numbering is implicit, inserting a member
 * shifts every later value.
 */
using System;

namespace DeviceBanking.DTO
{
    /// <summary>
    /// Implicit values 0 to 7 in declaration order; add new members at the end to keep the existing
    /// numbers.
    /// </summary>
    public enum CardType
    {
        MasterCard,
        Visa,
        Amex,
        Other,
        CreditCard,
        DebitCard,
        Certificate,
        ATM
    }

    /// <summary>
    /// ChallengeType values
    /// </summary>
    public enum ChallengeType
    {
        NonSpecifiedType,
        UserNameChallenge,
        PasswordChallenge,
        LockoutChallenge,
        ChallengeQuestion,
        ImageChallenge,
        VascoChallenge,
        FirstTimeLogon,
        DeviceBankingDisabled,
        /// <summary>
        /// Numbering jumps from DeviceBankingDisabled (8) to MKComplete (10), leaving 9 unnamed;
        /// these four explicit values stay put if members are inserted above.
        /// </summary>
        MKComplete = 10,
        TwoStepVerificationChallenge = 11,
        EnterPasscode = 12,
        MKQuestions = 13
    }

    /// <summary>
    /// Type of Client requesting service information.
    /// </summary>
    public enum ClientType
    {
        // Phone Application
        PhoneApp,

        // Tablet Application
        TabletApp,

        // Android application
        Android,

        // Native mobile client
        MobileNative
    }

    public enum EnrollType
    {
        /// <summary>
        /// Both (3) equals DeviceBanking | MobileDeposit numerically, but the enum has no Flags
        /// attribute, so ToString of 3 gives Both rather than a combined list.
        /// </summary>
        None,
        DeviceBanking,
        MobileDeposit,
        Both,
        Banking = DeviceBanking,
        Login = DeviceBanking,
        User = DeviceBanking,
        Deposit = MobileDeposit,
        RemoteDeposit = MobileDeposit
    }

    /// <summary>
    /// HistoryCycle values
    /// </summary>
    public enum HistoryCycle
    {
        None = 0,
        PreviousBusinessDay = 1,
        CurrentBusinessDay = 2,
        Last7Days = 3,
        PreviousStatement = 4,
        CurrentStatement = 5,
        MonthToDate = 6,
        YearToDate = 7,
        LifeToDate = 8,
        /// <summary>
        /// Declaration order is not numeric order: Last30Days and Last60Days are 15 and 16, while
        /// Last90Days through SinceLastLogin are 10 to 14, and 9 is unused, so comparing members
        /// numerically does not follow the length of the period.
        /// </summary>
        Last30Days = 15,
        Last60Days = 16,
        Last90Days = 10,
        Last6Months = 11,
        Last12Months = 12,
        Last18Months = 13,
        SinceLastLogin = 14,
        /// <summary>
        /// Advanced shares 0 with None, so a default HistoryCycle reads as either name.
        /// </summary>
        Advanced = None,
        LastWeek = Last7Days,
        Last180Days = Last6Months,
        Last365Days = Last12Months,
        Last545Days = Last18Months,
        ThisMonth = MonthToDate,
        LifeOfAccount = LifeToDate
    }

    /// <summary>
    /// Represents the side of a check to be presented in check images
    /// </summary>
    public enum ImageSide
    {
        /// <summary>
        /// None is 0, so a default ImageSide reads as None rather than a side.
        /// </summary>
        None,
        Front,
        Back,
        CheckFront = Front,
        CheckBack = Back
    }

    public enum MultiKeyAnswerType
    {
        /// <summary>
        /// Starts at 1, so default(MultiKeyAnswerType) is 0, which has no name; None here is 4, not
        /// 0.
        /// </summary>
        Index = 1,
        Text,
        Password,
        None,
        Pin,
        MultipleChoice = Index,
        FreeForm = Text,
        Response = Text,
        MaskedResponse = Password,
        Code = Pin,
        NoAnswer = None,
        /// <summary>
        /// The explicit 6 matters: an implicit value would follow NoAnswer (4), become 5 and alias
        /// Pin.
        /// </summary>
        NoCall = 6
    }

    public enum MultiKeyQuestionType
    {
        /// <summary>
        /// Starts at 1, leaving 0 unnamed.
        /// </summary>
        Text = 1,
        Image
    }

    /// <summary>
    /// Shares its name with System.OperatingSystem; inside DeviceBanking.DTO the bare name binds to
    /// this enum, so the System type needs full qualification there.
    /// </summary>
    public enum OperatingSystem
    {
        Unspecified,
        Android,
        iOS
    }

    public enum ProjectContentFormat
    {
        Html,
        InlineText,
        Pdf,
        Text,
        Markdown,
        HTMLLink,
        PDFBase64,
        /// <summary>
        /// With these aliases, case-sensitive Enum.Parse accepts both "HTML" and "Html", which give
        /// 0, and "PDF" and "Pdf", which give 2.
        /// </summary>
        HTML = Html,
        PDF = Pdf
    }

    public enum ProjectStepAnswerType
    {
        /// <summary>
        /// Starts at 1, leaving 0 unnamed; Calendar gives 3 and Number gives 4.
        /// </summary>
        MultipleChoice = 1,
        Text,
        Date,
        Numeric,
        Currency,
        Percentage,
        Calendar = Date,
        Number = Numeric
    }

    public enum ProjectStepType
    {
        Agreement,
        eStatementAccounts,
        FixBouncingEmail,
        GrantPermission,
        SendEmail,
        SendUserEmail,
        SurveyQuestion,
        TwoStepVerificationSetup,
        ValidateEmail,
        ViewPDF,
        /// <summary>
        /// None is 10, not 0, so default(ProjectStepType) and an unset field read as Agreement.
        /// </summary>
        None,
        eNoticeAccounts,
        EStatementAccounts = eStatementAccounts,
        SurveyQuestions = SurveyQuestion,
        ENoticeAccounts = eNoticeAccounts
    }

    public enum Screen
    {
        /// <summary>
        /// Unknown shares 0 with NoChallenge; the named screens run from 1 to 23 in declaration
        /// order, so inserting one renumbers everything after it.
        /// </summary>
        NoChallenge = 0,
        AccountList,
        AccountSummary,
        AccountHistory,
        OnlineStatements,
        ViewCheck,
        Transfers,
        Deposits,
        BillPay,
        CardControl,
        Documents,
        MoneyDesktop,
        P2P,
        Messages,
        eAlerts,
        Authorize,
        UserAdmin,
        AccountOptions,
        ChangePassword,
        ChangeEmail,
        OffersAndAgreements,
        ChangeAddress,
        TwoStepVerification,
        ChangeUserID,
        /// <summary>
        /// Alternative names for the values above; parsing any of them yields the same number, e.g.
        /// HISTORY gives 3, like AccountHistory.
        /// </summary>
        Unknown = NoChallenge,
        AccountInformationScreen = AccountList,
        ACCOUNTS = AccountList,
        Summary = AccountSummary,
        HISTORY = AccountHistory,
        Statements = OnlineStatements,
        HIST_DETAIL_SCREEN = ViewCheck,
        QuickTransferScreen = Transfers,
        DepositScreen = Deposits,
        BillPayScreen = BillPay,
        CardControlScreen = CardControl,
        DocumentScreen = Documents,
        MoneyDesktopScreen = MoneyDesktop,
        P2PScreen = P2P,
        MessagesScreen = Messages,
        eAlertsScreen = eAlerts,
        TransferApprovalScreen = Authorize,
        UserAdminScreen = UserAdmin,
        EPasswordSettingsPage = ChangePassword,
        ConfirmEmailScreen = ChangeEmail,
        EChangeAddressPage = ChangeAddress,
        EChangeUserIDPage = ChangeUserID
    }


    /// <summary>
    /// Transaction Types
    /// </summary>
    public enum TransactionTypes
    {
        /// <summary>
        /// All is 0, so a default TransactionTypes value is All.
        /// </summary>
        All,
        Debit,
        Credit,
        Check,
        Tax
    }

    /// <summary>
    /// Web Comm BillPay account types
    /// </summary>
    public enum WebCommAccountType
    {
        /// <summary>
        /// Implicit values 0 to 9, unrelated to AcctType's numbers: Loan is 2 here but 300 in
        /// AcctType.
        /// </summary>
        Checking,
        Savings,
        Loan,
        SafeDepositBox,
        IRA,
        HomeEquity,
        ReadyReserve,
        CD,
        ONE_LINE,
        N_LINER
    }

    /// <summary>
    /// Web Comm BillPay intervals
    /// </summary>
    public enum WebCommInterval
    {
        /// <summary>
        /// Daily is 0 and is therefore the default interval; OneTime is last, at 7.
        /// </summary>
        Daily,
        Weekly,
        BiWeekly,
        Monthly,
        Quarterly,
        SemiAnnually,
        Annually,
        OneTime
    }

    /// <summary>
    /// Web Comm BillPay loan options
    /// </summary>
    public enum WebCommLoanOption
    {
        /// <summary>
        /// RegularPayment is 0 and is therefore the default option.
        /// </summary>
        RegularPayment,
        InterestOnly,
        PrincipalOnly,
        LateChargeOnly,
        EscrowOnly
    }

    public enum eAlertOperator
    {
        EqualTo,
        LessThan,
        GreaterThan,
        Between,
        IsEqualTo = EqualTo,
        IsLessThan = LessThan,
        IsGreaterThan = GreaterThan,
        IsBetween = Between
    }

    public enum eAlertTemplateType
    {
        Notice,
        RateChange,
        Maturity,
        Daily,
        PositivePayChecks,
        Payment,
        TransactionGroup,
        TransactionCode,
        Balance,
        Statement
    }

    /// <summary>
    /// AcctType values
    /// </summary>
    public enum AcctType
    {
        /// <summary>
        /// Values sit in blocks of 100, and some names take the numbers right after a block's base:
        /// 301 to 303 after LOAN, 503 after the obsolete 500 to 502, and 701 and 702 after
        /// READY_RESERVE. A new member needs an unused number, or it becomes an alias.
        /// </summary>
        NONE = 0,
        DDA = 100,
        SAV = 200,
        LOAN = 300,
        /// <summary>
        /// Obsolete members still exist and still parse; using them in code raises compiler
        /// warnings.
        /// </summary>
        [Obsolete]
        CD_IRA = 500,
        [Obsolete]
        DDA_IRA = 501,
        [Obsolete]
        SAV_IRA = 502,
        HOME_EQUITY = 600,
        READY_RESERVE = 700,
        CD = 800,
        Checking = DDA,
        Demand = DDA,
        Savings = SAV,
        Saving = SAV,
        Share = SAV,
        Loan = LOAN,
        Loans = LOAN,
        PersonalLoan = 301,
        ConsumerLoan = PersonalLoan,
        Mortgage = 302,
        SBA = 303,
        IRA = 503,
        CertificateOfDeposit = CD,
        Certificates = CD,
        LineOfCredit = READY_RESERVE,
        LOC = READY_RESERVE,
        LOC_AddOn = 701,
        LOC_BaseAcct = 702,
        CreditCard = 900,
        Credit = CreditCard,
        BarClear = 1000,
        Vault = 1100,
    }
}
