using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using DeviceBanking.DTO;

namespace DataAccess
{
    /// <summary>
    /// Card view wrapper around an Account; the implicit conversion lets an Account be passed
    /// wherever an AccountsItem is expected.
    /// </summary>
    public class AccountsItem
    {
		/// <summary>
		/// Implicit
		/// </summary>
		/// <param name="acct"></param>
		/// <returns></returns>
		public static implicit operator AccountsItem(Account acct)
		{
			return new AccountsItem(acct);
		}
		/// <summary>
		/// Default Constructor
		/// </summary>
        public AccountsItem()
        { 
        }

		/// <summary>
		/// Constructor that sets all 5 members
		/// </summary>
		/// <param name="id"></param>
		/// <param name="title"></param>
		/// <param name="balance"></param>
		/// <param name="account"></param>
		/// <param name="type"></param>
		public AccountsItem(int id, string title, double balance, string account, AcctType type)
		{
			this.Id = id;
			this.Title = title;
			this.Balance = balance;
			this.Account = account;
			this.Type = type;
		}
		/// <summary>
		/// Constructor that takes an Account type object to make for Card View usage
		/// </summary>
		/// <param name="acct"></param>
		public AccountsItem(Account acct)
		{
			this.AllowDeposit = acct.AllowDeposit;
			this.AllowView = acct.AllowView;
			this.AllowWithdraw = acct.AllowWithdraw;
			this.Id = acct.ID;
			this.Title = acct.Display;
			this.Balance = acct.RealTimeBal;
			this.AvailBalance = acct.AvailBal;
			// When the account reports no deposit balance, the real-time balance stands in, so
			// DepositBalance is never left at zero by a missing value.
			this.DepositBalance = acct.DepositBal ?? acct.RealTimeBal;
			this.Account = acct.Number.ToString();
			// Goes through the enum name, so an acct.Type whose name has no AcctType member throws
			// here rather than mapping to a default.
			this.Type = (AcctType) Enum.Parse(typeof(AcctType), acct.Type.ToString());
			this.Image = acct.Image;
			this.PositiveGuage = acct.PositiveGuage;
			this.NegativeGuage = acct.NegativeGuage;
			this.ChartDataPoints = acct.ChartDataPoints;
		}

        public bool AllowView { get; set; }
        public bool AllowDeposit { get; set; }
        public bool AllowWithdraw { get; set; }

        public int Id { get; set; }
		/// <summary>
		/// Title of Account.  This can be the nickname or it can be the account title that was 
		/// fetch from the bank.
		/// </summary>
		public string Title { get; set; }
		/// <summary>
		/// Current balance of the account
		/// </summary>
		public double Balance 
		{ 
			get; 
			set; 
		}

		public double AvailBalance
		{
			get;
			set;
		}

		public double DepositBalance
		{
			get;
			set;
		}
		/// <summary>
		/// Account Number.  May be truncated if the account is out of a consortium
		/// </summary>
		public string Account { get; set; }
		/// <summary>
		/// Type of Account for the purpose of icon logic
		/// </summary>
		public AcctType Type { get; set; }

		public AccountSummary Summary { get; set; }

		public double PositiveGuage;
		public double NegativeGuage;

		public byte[] Image { get; set; }
        public List<Chartable> ChartDataPoints;
		/// <summary>
		/// Override for output formatting
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
            return this.Title;
		}
		/// <summary>
		/// Equailty Test
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(Object obj)
		{
			var accountItem = obj as AccountsItem;
			if (accountItem == null)
			{
				return false;
			}
			// Equality compares Account, Type and Title, yet GetHashCode uses Id; two items equal
			// here but with different Ids hash apart, which matters for dictionaries and sets.
			return (this.Account == accountItem.Account) && (this.Type == accountItem.Type) && (this.Title == accountItem.Title);
		}

		public override int GetHashCode()
		{
			return Id;
		}
    }
}
