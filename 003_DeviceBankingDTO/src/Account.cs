/*
 * Holds one account's identity, balances, permissions and status flags, and defines equality by
 * account number plus type only. GetHashCode, both Equals overloads and the == and != operators
 * all agree on that pair. So two instances with different balances or nicknames still compare
 * equal and collapse to one entry in hash-based collections.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace DeviceBanking.DTO
{
    public class Account
    {
        public int ID;
        public String Number;
        public AcctType Type;
        public bool IsIra;
        public String Display;
        public double RealTimeBal;
        public double AvailBal;
        public Double? DepositBal;
        public bool AllowView;
        public bool AllowDeposit;
        public bool AllowWithdraw;
        /// <summary>
        /// Chart points and image bytes are skipped by serializers that honor IgnoreDataMember. The
        /// chart list starts empty, not null.
        /// </summary>
        [IgnoreDataMember]
		public List<Chartable> ChartDataPoints = new List<Chartable>();
        public double PositiveGuage;
        public double NegativeGuage;
        [IgnoreDataMember]
        public byte[] Image;
        public String NickName;
        public String ModuleDisplayName;
        public String MaskedNumber;
        public bool SupportsStatements;
        public bool Closed;
        public bool Frozen;
        public bool Dormant;
        public decimal? LoanPayoffAmount;
        public string WarningText;
        public bool IsHidden;
        public int Aba;

        /// <summary>
        /// Uses only Number and Type, which matches Equals. Integer division groups Type values by
        /// hundreds: 101 and 150 both add 1, while Equals still tells them apart.
        /// </summary>
        public override int GetHashCode() {
            return (Number == null ? 0 : Number.GetHashCode()) * 10 + (int)Type / 100;
        }


        /// <summary>
        /// Comparing with null here goes through the overloaded ==, which is Object.Equals. That
        /// returns false for a non-null left side and a null right side without calling back into
        /// Equals.
        /// </summary>
        public override bool Equals(object obj) {
            Account a = obj as Account;
            if (a == null)
            {
                return false;
            }
            else
            {
                return this.Number == a.Number && this.Type == a.Type;
            }
        }

        public bool Equals(Account a) {
            if (a == null)
            {
                return false;
            }
            else
            {
                return this.Number == a.Number && this.Type == a.Type;
            }
        }

        public static bool operator ==(Account left, Account right) {
            return Object.Equals(left, right);
        }
        public static bool operator !=(Account left, Account right) {
            return !Object.Equals(left, right);
        }
    }
}
