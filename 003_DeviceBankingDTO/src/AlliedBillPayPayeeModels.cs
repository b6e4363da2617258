/*
 * Defines plain property bags for bill-payment customers, payees, payments, delivery options and
 * coupon data, with no behavior of their own. Most collections are wrapped in a small class
 * holding an Id string and a Values list, and those wrappers nest. Delivery info holds options,
 * each option holds delivery dates and viable routes, and each route holds its own option and
 * overrides. No constructor initializes anything, so every list and nested object reads null until
 * assigned.
 */
using System.Collections.Generic;

namespace DeviceBanking.DTO
{
    /// <summary>
    /// Keeps the account and routing numbers as strings, so leading zeros survive; nothing here
    /// checks their format or length.
    /// </summary>
    public class CreatePayeePayFromBankAccount
    {
        public string AccountNumber { get; set; }
        public string RoutingNumber { get; set; }
    }

    /// <summary>
    /// Gathers payee name, display name, account number, email, memo, an address and a pay-from
    /// bank account. Empty or null values pass through unchanged, since no validation runs here.
    /// </summary>
    public class AlliedBillPayCreatePayee
    {
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string AccountNumber { get; set; }
        public string PayToEmailAddress { get; set; }
        public string Memo { get; set; }
        public UpdatePayeePayToAddress Address { get; set; }
        public CreatePayeePayFromBankAccount PayFromBankAccount { get; set; }
    }

    /// <summary>
    /// Wraps the customer's account list in the Id-plus-Values shape; a null Values and an empty
    /// one are different states for callers to handle.
    /// </summary>
    public class Accounts
    {
        public string Id { get; set; }
        public List<AlliedBillPayAccount> Values { get; set; }
    }

    /// <summary>
    /// Describes a bill-pay customer with identity, contact, limit and notification settings.
    /// Several members are typed as object, so their runtime type depends on whatever assigns them
    /// and must be tested before casting. The bool, int and double members read false or 0 when
    /// never assigned, the same as an explicit false or 0.
    /// </summary>
    public class AlliedBillPayCustomer
    {
        /// <summary>
        /// weird_id is a separate member from Id; this class never links the two or keeps them in
        /// sync.
        /// </summary>
        public string weird_id { get; set; }
        public string Id { get; set; }
        public Address Address { get; set; }
        public string BankUserId { get; set; }
        public object CreateBy { get; set; }
        public object CreateOn { get; set; }
        public object DailyLimit { get; set; }
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string FullName { get; set; }
        public object IsActive { get; set; }
        public string LastName { get; set; }
        public object LastPasswordChange { get; set; }
        public object ModifyBy { get; set; }
        public object ModifyOn { get; set; }
        public object TransactionLimit { get; set; }
        public object Phone { get; set; }
        public string ShardKey { get; set; }
        public Accounts Accounts { get; set; }
        public string NextPaperCheckNumber { get; set; }
        public object CompanyName { get; set; }
        public int Version { get; set; }
        public object VerifyLimit { get; set; }
        public bool ShowPreferencesOnLogin { get; set; }
        public Links Links { get; set; }
        public string FinancialInstitutionId { get; set; }
        public string LimitId { get; set; }
        public string CustomerLogoId { get; set; }
        public string TenantKey { get; set; }
        /// <summary>
        /// Both PicPay dates are strings, so comparing them needs parsing first; string order
        /// matches date order only for a sortable format.
        /// </summary>
        public string PicPayStartingDate { get; set; }
        public string PicPayLatestDate { get; set; }
        public EffectiveAddress EffectiveAddress { get; set; }
        public bool WaiveFees { get; set; }
        public bool NotifyWhenPayeeCreated { get; set; }
        public object CurrentTheme { get; set; }
        public bool NotifyWhenPaymentOverAmount { get; set; }
        /// <summary>
        /// The threshold is only a stored double; nothing ties it to NotifyWhenPaymentOverAmount,
        /// so a nonzero value with the flag false is representable.
        /// </summary>
        public double NotifyWhenPaymentOverAmountValue { get; set; }
        public bool NotifyOfPaymentsSent { get; set; }
        public string FeeScheduleId { get; set; }
    }

    /// <summary>
    /// Holds allowed networks as a list of object, so each element's type is left to whatever fills
    /// the list.
    /// </summary>
    public class AllowedNetworks
    {
        public string Id { get; set; }
        public List<object> Values { get; set; }
    }

    /// <summary>
    /// Four integer offsets grouped under one Id; an unset offset reads 0, the same as an explicit
    /// zero offset.
    /// </summary>
    public class Floats
    {
        public string Id { get; set; }
        public int ScheduledForOffset { get; set; }
        public int CollectionDateOffset { get; set; }
        public int SettlementDateOffset { get; set; }
        public int NetworkSendDateOffset { get; set; }
    }

    /// <summary>
    /// The list may be null, empty or hold duplicate strings, since nothing here constrains it.
    /// </summary>
    public class ValidFor
    {
        public string Id { get; set; }
        public List<string> Values { get; set; }
    }

    /// <summary>
    /// Describes one delivery option: networks, floats, fee, timing and flags. Fee is a double, so
    /// cent amounts are binary approximations; for example 0.1 + 0.2 evaluates to
    /// 0.30000000000000004, so sums need rounding before display or equality checks. Several timing
    /// members are object-typed and may hold anything or null.
    /// </summary>
    public class DeliveryOption
    {
        public string Id { get; set; }
        public AllowedNetworks AllowedNetworks { get; set; }
        public string Description { get; set; }
        public string ShippingMethod { get; set; }
        public Floats Floats { get; set; }
        public int MinimiumDeliveryTime { get; set; }
        public object MaximiumDeliveryTime { get; set; }
        public object CutOff { get; set; }
        public double Fee { get; set; }
        /// <summary>
        /// These four flags are independent; nothing here stops several options in one list from
        /// being marked default.
        /// </summary>
        public bool IsElectronic { get; set; }
        public bool IsRealTime { get; set; }
        public bool IsEnabled { get; set; }
        public bool IsDefault { get; set; }
        public object CalculateMinimiumScheduleForDate { get; set; }
        public string DateCalculation { get; set; }
        public string MaximiumValidFor { get; set; }
        public ValidFor ValidFor { get; set; }
        public int Priority { get; set; }
        public object MaxDaysReturned { get; set; }
    }

    public class StandardOptions
    {
        public string Id { get; set; }
        public List<DeliveryOption> Values { get; set; }
    }

    /// <summary>
    /// Summarizes delivery timing: earliest dates as strings, the default expedited option's name,
    /// id and fee, the default standard fee, a cut-off time and the nested standard options.
    /// Nothing links the default expedited id to an entry in StandardOptions; finding that entry
    /// means searching Values by Id.
    /// </summary>
    public class AlliedBillPayDeliveryInfo
    {
        public string Id { get; set; }
        public string EarliestProcessingDate { get; set; }
        public string EarliestStandardDeliveryDate { get; set; }
        public string EarliestStandardScheduleForDate { get; set; }
        public string EarliestExpeditedDate { get; set; }
        public string DefaultExpeditedOptionName { get; set; }
        public string DefaultExpeditedOptionId { get; set; }
        public double DefaultExpeditedOptionFee { get; set; }
        public double DefaultStandardOptionFee { get; set; }
        public string CutOffTime { get; set; }
        public StandardOptions StandardOptions { get; set; }
        public object DefaultScheduledForDates { get; set; }
    }

    /// <summary>
    /// Describes one past payment as flat fields, mostly strings: dates, status, confirmation
    /// number, payee address parts, and pay-from account and routing. Amount is a double, and
    /// DisplayName is object-typed, so test its type before treating it as text.
    /// </summary>
    public class HistoryPayment
    {
        public string Id { get; set; }
        public string CustomerId { get; set; }
        public string UserId { get; set; }
        public string PayToName { get; set; }
        public object DisplayName { get; set; }
        public double Amount { get; set; }
        public string ExpectedDeliveryDate { get; set; }
        public string PaymentDate { get; set; }
        public bool IsElectronic { get; set; }
        public string PaymentId { get; set; }
        public string Status { get; set; }
        public string PictureId { get; set; }
        public Links Links { get; set; }
        public string CheckNumber { get; set; }
        public string PaymentType { get; set; }
        public string CreateOnDate { get; set; }
        public string PayFromAccount { get; set; }
        public string PayFromRouting { get; set; }
        public string PayToAccount { get; set; }
        public string PayToAddress { get; set; }
        public string PayToAddress2 { get; set; }
        public string PayToCity { get; set; }
        public string PayToState { get; set; }
        public string PayToZip { get; set; }
        public bool IsScheduled { get; set; }
        public bool IsRecurring { get; set; }
        public string PaymentTemplateId { get; set; }
        public string ConfirmationNumber { get; set; }
        public string Memo { get; set; }
    }

    /// <summary>
    /// Its Values hold HistoryPayment items only.
    /// </summary>
    public class Resources
    {
        public string Id { get; set; }
        public List<HistoryPayment> Values { get; set; }
    }

    /// <summary>
    /// Holds one delivery date set as strings plus two descriptions; none of the dates are parsed
    /// or checked for order here.
    /// </summary>
    public class PayeeDeliveryDate
    {
        public string Id { get; set; }
        public string ScheduleForDate { get; set; }
        public string DeliveryDate { get; set; }
        public string DayZero { get; set; }
        public string CollectionDate { get; set; }
        public string Description1 { get; set; }
        public string Description2 { get; set; }
    }

    public class DeliveryDates
    {
        public string Id { get; set; }
        public List<PayeeDeliveryDate> Values { get; set; }
    }

    /// <summary>
    /// Overrides and Overrides2 have the same members but are separate types, so a value of one
    /// cannot be assigned to the other without copying each property.
    /// </summary>
    public class Overrides
    {
        public string Id { get; set; }
        public object AchPattern { get; set; }
        public object DoNotCollect { get; set; }
        public object DoNotSettle { get; set; }
        public object DoNotNetworkSend { get; set; }
        public object Hold { get; set; }
    }

    /// <summary>
    /// A smaller option shape used inside ViableRoute, with a name, an integer date offset, a
    /// double Cost and algorithm names; it is not interchangeable with DeliveryOption.
    /// </summary>
    public class DeliveryOption2
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public int DeliveryDateOffset { get; set; }
        public double Cost { get; set; }
        public string DeliveryTimeAlgorithm { get; set; }
        public string RouteId { get; set; }
        public string DateTimeCalculationAlgorithm { get; set; }
        public object CutOff { get; set; }
    }

    /// <summary>
    /// Used by ViableRoute, while Overrides is used by PayeeDeliveryOption.
    /// </summary>
    public class Overrides2
    {
        public string Id { get; set; }
        public object AchPattern { get; set; }
        public object DoNotCollect { get; set; }
        public object DoNotSettle { get; set; }
        public object DoNotNetworkSend { get; set; }
        public object Hold { get; set; }
    }

    /// <summary>
    /// Describes one candidate route: its own DeliveryOption2 and Overrides2, cost, network and
    /// biller ids, account number and flags. Cost appears both here and on the nested
    /// DeliveryOption2, and nothing keeps the two in step, so callers must choose which one to
    /// read.
    /// </summary>
    public class ViableRoute
    {
        public string Id { get; set; }
        public DeliveryOption2 DeliveryOption { get; set; }
        public double Cost { get; set; }
        public bool IsElectronic { get; set; }
        public string NetworkId { get; set; }
        public string RouteId { get; set; }
        public int DeliveryTime { get; set; }
        public string DateTimeCalculation { get; set; }
        public string NetworkBillerId { get; set; }
        public string AccountNumber { get; set; }
        public bool CanReverse { get; set; }
        public object CutOff { get; set; }
        public string RouteName { get; set; }
        public object BillerClass { get; set; }
        public bool IsSameDay { get; set; }
        public object CorrectedAddress { get; set; }
        public object MinimiumScheduleForDate { get; set; }
        public object MinimiumDeliverByDate { get; set; }
        public Overrides2 Overrides { get; set; }
        public object NetworkGroupId { get; set; }
    }

    public class ViableRoutes
    {
        public string Id { get; set; }
        public List<ViableRoute> Values { get; set; }
    }

    /// <summary>
    /// Describes one delivery option for a specific payee. It combines its own fee, cost, dates and
    /// routing ids with a nested DeliveryOption, Overrides, DeliveryDates and ViableRoutes. Fee and
    /// Cost are separate doubles with no relation enforced here. Date bounds such as
    /// EarliestDeliveryDate and the scheduled-for minimum and maximum are strings, so comparing a
    /// chosen date against them requires parsing first.
    /// </summary>
    public class PayeeDeliveryOption
    {
        public string Id { get; set; }
        public double Fee { get; set; }
        public bool IsElectronic { get; set; }
        /// <summary>
        /// IsDefault is a per-item flag; picking a default means scanning Values, and zero or
        /// several items may carry it.
        /// </summary>
        public bool IsDefault { get; set; }
        public string Name { get; set; }
        public int DeliveryTimeOffset { get; set; }
        public int DaysFromScheduleForDate { get; set; }
        public string OptionId { get; set; }
        public DeliveryOption DeliveryOption { get; set; }
        public string NetworkId { get; set; }
        public string RouteId { get; set; }
        public string DateTimeCalculationAlgorithm { get; set; }
        /// <summary>
        /// Priority reads 0 when unset; nothing here defines whether lower or higher ranks first.
        /// </summary>
        public int Priority { get; set; }
        public string EarliestDeliveryDate { get; set; }
        public string MinimiumScheduledForDate { get; set; }
        public string MaximiumScheduledForDate { get; set; }
        public DeliveryDates DeliveryDates { get; set; }
        public string NetworkBillerId { get; set; }
        public string MatchedAccountNumber { get; set; }
        public object CutOff { get; set; }
        public string RouteName { get; set; }
        public double Cost { get; set; }
        public Overrides Overrides { get; set; }
        public ViableRoutes ViableRoutes { get; set; }
        public int DeliveryTime { get; set; }
        public object BillerClass { get; set; }
        public object CorrectedAddress { get; set; }
        public string DateCalculation { get; set; }
    }

    /// <summary>
    /// Wraps the per-payee delivery options; DeliveryOptions below holds the same element type
    /// under a different wrapper.
    /// </summary>
    public class AlliedBillPayPayeeDeliveryInfo
    {
        public string Id { get; set; }
        public List<PayeeDeliveryOption> Values { get; set; }
    }

    /// <summary>
    /// Holds a payment schedule's amount, frequency and termination settings. StartingDate,
    /// UntilButNotAfter and UntilTotalPayments are typed as object, so their contents are whatever
    /// the assigning code supplies and must be type-checked before use.
    /// </summary>
    public class Schedule
    {
        public string Id { get; set; }
        public double Amount { get; set; }
        public string Frequency { get; set; }
        public object StartingDate { get; set; }
        public object UntilButNotAfter { get; set; }
        public object UntilTotalPayments { get; set; }
        public string TerminateCondition { get; set; }
        public string NonBusinessDayOption { get; set; }
        public bool IsScheduleActive { get; set; }
    }

    /// <summary>
    /// One message with type, text and id; CustomerMessages wraps a list of these for a payee.
    /// </summary>
    public class CustomerMessage
    {
        public string Id { get; set; }
        public string MessageType { get; set; }
        public string Message { get; set; }
        public string MessageId { get; set; }
    }

    public class CustomerMessages
    {
        public string Id { get; set; }
        public List<CustomerMessage> Values { get; set; }
    }

    /// <summary>
    /// Describes one saved payee with pay-to and pay-from details, a Schedule, customer messages
    /// and display data. Many optional members are object-typed. Amount, ShowInQuickPay,
    /// IsElectronic and IsReviewed read 0 or false when never set, which matches an explicit zero
    /// or false.
    /// </summary>
    public class Payee
    {
        public string Type { get; set; }
        public string BillerId { get; set; }
        public object PayToPhone { get; set; }
        public string Id { get; set; }
        public string Name { get; set; }
        public string PayToAccount { get; set; }
        public Schedule Schedule { get; set; }
        public double Amount { get; set; }
        public string TemplateType { get; set; }
        public bool ShowInQuickPay { get; set; }
        public string DisplayName { get; set; }
        public bool IsElectronic { get; set; }
        public PayToAddress PayToAddress { get; set; }
        public object PayFromAddress { get; set; }
        public PayFromBankAccount PayFromBankAccount { get; set; }
        public string MemoField { get; set; }
        public string LastModified { get; set; }
        public object CorrectedAccountNumber { get; set; }
        public string PictureId { get; set; }
        public bool IsReviewed { get; set; }
        public string CustomerId { get; set; }
        public object ImageUrl { get; set; }
        public object Description { get; set; }
        public object ClickThruUrl { get; set; }
        public object LargeImageUrl { get; set; }
        public object PaymentDate { get; set; }
        /// <summary>
        /// The default offset and its algorithm are both strings, so applying the offset needs
        /// parsing; an empty or non-numeric string has no meaning defined here.
        /// </summary>
        public string DefaultScheduledForOffset { get; set; }
        public string DefaultScheduledForOffsetAlgo { get; set; }
        public object Category { get; set; }
        public CustomerMessages CustomerMessages { get; set; }
        public object DuplicateOf { get; set; }
        public string PayToEmailAddress { get; set; }
        public object ConversionKey { get; set; }
    }

    /// <summary>
    /// Wraps the payee list; null and empty Values must both be handled before iterating.
    /// </summary>
    public class AlliedBillPayPayees
    {
        public string Id { get; set; }
        public List<Payee> Values { get; set; }
    }

    /// <summary>
    /// Holds only payee name, id, status, dates, amount and confirmation number, a subset of
    /// Payment's members with the same names and types. Filling one from a Payment still takes an
    /// explicit member-by-member copy.
    /// </summary>
    public class PaymentConfirmation
    {
        public string PayToName { get; set; }
        public string Id { get; set; }
        public string Status { get; set; }
        public string ExpectedDeliveryDate { get; set; }
        public string PaymentDate { get; set; }
        public double Amount { get; set; }
        public string ConfirmationNumber { get; set; }
    }

    /// <summary>
    /// Describes a full payment record: amounts and fees, pay-from and pay-to details, network and
    /// batch ids, processing dates, review and lock flags, and network send results. Dates are
    /// strings or object-typed members and money is double. Fee and CustomerFee are separate values
    /// with no relation enforced here. Underscored names such as Biller_Id and the lowercase links
    /// property keep those exact spellings.
    /// </summary>
    public class Payment
    {
        public string Id { get; set; }
        public object AddressError { get; set; }
        public double Amount { get; set; }
        public object BankUserId { get; set; }
        public object BatchTimeStamp { get; set; }
        public object CheckDig { get; set; }
        public string ConfirmationNumber { get; set; }
        public string CreateBy { get; set; }
        public string CreateOn { get; set; }
        public object CutOff { get; set; }
        public object DeliveryPoint { get; set; }
        public object Email { get; set; }
        public bool IsExpedited { get; set; }
        public string Memo { get; set; }
        public object ModifyBy { get; set; }
        public object ModifyOn { get; set; }
        public string NetworkBillerId { get; set; }
        public object PayeeId { get; set; }
        public string PayFrom { get; set; }
        public string PayFromAccount { get; set; }
        public string PayFromRtn { get; set; }
        public string PaymentDate { get; set; }
        public string PayToAccount { get; set; }
        public string PayToAddress { get; set; }
        public string PayToAddress2 { get; set; }
        public string PayToCity { get; set; }
        public string PayToName { get; set; }
        public string PayToState { get; set; }
        public string PayToZip { get; set; }
        public string Status { get; set; }
        public string AchPattern { get; set; }
        public string CustomerAddress1 { get; set; }
        public string CustomerAddress2 { get; set; }
        public string CustomerAddress3 { get; set; }
        public object CustomerAddress4 { get; set; }
        public object PayToPhone { get; set; }
        public object SettlementType { get; set; }
        public object SettlementSubType { get; set; }
        public string Biller_Id { get; set; }
        public string Network_Id { get; set; }
        public string AggregateRootId { get; set; }
        public string PaymentMethod { get; set; }
        public double Fee { get; set; }
        public object Teller { get; set; }
        public string PaymentType { get; set; }
        public string FinancialInstitution_Id { get; set; }
        public string PaymentBatch_Id { get; set; }
        public string ShardKey { get; set; }
        public string Customer_Id { get; set; }
        public string CheckNumber { get; set; }
        public string BankAccountType { get; set; }
        public object PayToBankRoutingNumber { get; set; }
        public object PayToBankAccount { get; set; }
        public string PayToBankAccountType { get; set; }
        public object NetworkName { get; set; }
        public object PlanetCodes { get; set; }
        public string PayToBankAccountOwner { get; set; }
        public object DisplayName { get; set; }
        public string PaymentTemplateId { get; set; }
        public object CreditDate { get; set; }
        /// <summary>
        /// FloatDays reads 0 when unset, the same as an explicit zero.
        /// </summary>
        public int FloatDays { get; set; }
        public bool IsRecurring { get; set; }
        public object BankAccountDisplayName { get; set; }
        public string ExpectedDeliveryDate { get; set; }
        public Links links { get; set; }
        public string PaymentCategory { get; set; }
        public object InvoiceData { get; set; }
        public string TemplateType { get; set; }
        public bool IsReviewed { get; set; }
        public bool IsNoticeSent { get; set; }
        public string SettlementDate { get; set; }
        public string CollectionDate { get; set; }
        public string NetworkSendDate { get; set; }
        public string PromiseDate { get; set; }
        public string PictureId { get; set; }
        public string CollectionBatch_Id { get; set; }
        public string SettlementBatch_Id { get; set; }
        public string NetworkSendBatch_Id { get; set; }
        public bool IsNextCreated { get; set; }
        public string UserId { get; set; }
        public string DeliveryOptionId { get; set; }
        public string DeliveryOptionName { get; set; }
        public bool Corrected { get; set; }
        public bool Alert { get; set; }
        /// <summary>
        /// The lock state is spread over three object-typed members; nothing here compares
        /// LockExpiresOn to the current time or ties it to IsLocked.
        /// </summary>
        public object IsLocked { get; set; }
        public object IsLockedBy { get; set; }
        public object LockExpiresOn { get; set; }
        public object StatusReason { get; set; }
        public object ProcessingStartDate { get; set; }
        public object ProcessingEndDate { get; set; }
        public double CustomerFee { get; set; }
        public object ReviewBy { get; set; }
        public bool PrintOnCheck { get; set; }
        public bool IsPaperPaymentReviewed { get; set; }
        public bool ReverseToCustomer { get; set; }
        public bool IsBookmarked { get; set; }
        public bool IsValidated { get; set; }
        public object HidePayment { get; set; }
        public string BranchId { get; set; }
        public object InvoiceNumber { get; set; }
        public object BranchName { get; set; }
        public bool IsRealTime { get; set; }
        /// <summary>
        /// All SentToNetwork members are object-typed, including the success flag, so check for
        /// null and the runtime type before reading it as a bool.
        /// </summary>
        public object SentToNetworkOn { get; set; }
        public object SentToNetworkName { get; set; }
        public object SentToNetworkId { get; set; }
        public object SentToNetworkResponse { get; set; }
        public object SentToNetworkWasSuccessful { get; set; }
        public object ForeignPaymentId { get; set; }
        public object ForeignSystem { get; set; }
        public object PayFromEmail { get; set; }
        public object PayFromPhone { get; set; }
        public string PayFromBankAccountDescription { get; set; }
        public string OverrideCheckRoutingNumber { get; set; }
        public string OverrideCheckAccountNumber { get; set; }
        public string CollectionType { get; set; }
        public object P2PPayToEmailAddress { get; set; }
        public object P2PPayToPhoneNumber { get; set; }
        public object Secret { get; set; }
        public object FundingSource { get; set; }
        public object SecOverride { get; set; }
    }

    /// <summary>
    /// Holds an address plus object-typed account number, payee name, due date and amount due, so
    /// any of these may be null or of any type.
    /// </summary>
    public class Coupon
    {
        public string Id { get; set; }
        public Address Address { get; set; }
        public object AccountNumber { get; set; }
        public object PayeeName { get; set; }
        public object DueDate { get; set; }
        public object AmountDue { get; set; }
    }

    /// <summary>
    /// Same element type as AlliedBillPayPayeeDeliveryInfo.Values, so a list can be carried between
    /// the two wrappers by copying Id and Values.
    /// </summary>
    public class DeliveryOptions
    {
        public string Id { get; set; }
        public List<PayeeDeliveryOption> Values { get; set; }
    }

    /// <summary>
    /// IQAFields and ExtractedFields share the Id-plus-object-list shape but are separate types;
    /// their element types are left open.
    /// </summary>
    public class IQAFields
    {
        public string Id { get; set; }
        public List<object> Values { get; set; }
    }

    public class ExtractedFields
    {
        public string Id { get; set; }
        public List<object> Values { get; set; }
    }

    /// <summary>
    /// Keeps raw values such as payee name, address parts, account number, due date and amount due.
    /// Every member but Id is object-typed, so each may be null, a string or another type depending
    /// on what fills it.
    /// </summary>
    public class RawResponseData
    {
        public string Id { get; set; }
        public object PayeeName { get; set; }
        public object CouponName { get; set; }
        public object PayeeAddress1 { get; set; }
        public object PayeeAddress2 { get; set; }
        public object PayeeCity { get; set; }
        public object PayeeState { get; set; }
        public object PayeeZip { get; set; }
        public object AccountNumber { get; set; }
        public object DueDate { get; set; }
        public object AmountDue { get; set; }
        public object PayeeRecipient { get; set; }
        public object HighestConfidencePayeeName { get; set; }
    }
}
