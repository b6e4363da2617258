/*
 * Holds a card's block settings, split into service-level and cardholder-level flags, and derives
 * a masked display number and a card brand from Number.
 */
namespace DeviceBanking.DTO
{	
	public class CardBlock 
	{		
		public string UniqueID { get; set; }

		public string Number { get; set; }

		public string MaskedNumber
		{
			get
			{
				// Keeps the last four characters, e.g. "4111111111111111" gives "1111"; a null
				// Number, or one shorter than four characters, makes this throw.
				return Number.Substring(Number.Length - 4);
			}
		}

		public string Account { get; set; }

		public bool FIBlocked { get; set; }

		public decimal? BlockHighAmountByService { get; set; }

		public bool BlockInternationalByService { get; set; }

		public bool BlockNotPresentByService { get; set; }

		public string Description { get; set; }

		public bool CardHolderBlocked { get; set; }

		public decimal? BlockHighAmountByCardHolder { get; set; }

		public bool BlockInternationalByCardHolder { get; set; }

		public bool BlockNotPresentByCardHolder { get; set; }

		public string Nickname { get; set; }

		public CardType CardType
		{
			get
			{
				string firstDigit = Number.Substring(0, 1);
				string secondDigit = Number.Substring(1, 1);

				// Reads the first two characters, so Number needs at least two: "5412…" gives
				// MasterCard, "4…" gives Visa and "3712…" gives Amex, while "5612…" or "3512…"
				// fall through to Other.
				if (firstDigit == "5")
				{
					if (secondDigit == "1" || secondDigit == "2" || secondDigit == "3" || secondDigit == "4" || secondDigit == "5")
					{
						return CardType.MasterCard;
					}
				}
				else if (firstDigit == "4")
				{
					return CardType.Visa;
				}
				else if(firstDigit == "3")
				{
					if (secondDigit == "4" || secondDigit == "7")
					{
						return CardType.Amex;
					}
				}

				return CardType.Other;
			}
		}
	}
}
