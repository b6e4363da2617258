namespace DeviceBanking.DTO
{
    /// <summary>
    /// Customer mailing address; the same fields as a payee's pay-to address.
    /// </summary>
    public class Address : UpdatePayeePayToAddress
    {
    }

    /// <summary>
    /// Address the bill-pay service currently uses for the customer.
    /// </summary>
    public class EffectiveAddress : UpdatePayeePayToAddress
    {
    }

    /// <summary>
    /// Address a saved payee is paid to.
    /// </summary>
    public class PayToAddress : UpdatePayeePayToAddress
    {
    }

    /// <summary>
    /// Bank account a saved payee is paid from, given as account and routing number.
    /// </summary>
    public class PayFromBankAccount : CreatePayeePayFromBankAccount
    {
    }

    /// <summary>
    /// One of the customer's funding accounts, listed under Accounts.Values.
    /// </summary>
    public class AlliedBillPayAccount : CreatePayeePayFromBankAccount
    {
        public string Id { get; set; }
    }

    /// <summary>
    /// The customer's payment history or scheduled payments: the Id and Values wrapper of Resources.
    /// </summary>
    public class AlliedBillPayHistoryPayments : Resources
    {
    }
}
