// Stands in for the bank's services: the in-memory state of the replacement server, seeded at
// start from seed.json, with the sessions, confirmation codes and the small generated PDF and
// image files it hands out.
using System.Text;
using DeviceBanking.DTO;
using Newtonsoft.Json;

namespace BankServer
{
	/// <summary>Everything the server knows; one instance, guarded by a single lock.</summary>
	public class State
	{
		public Dictionary<string, string> Settings = new Dictionary<string, string>();
		public List<Location> Locations = new List<Location>();
		public string DepositHelpText;
		public List<eAlertTemplate> AlertTemplates = new List<eAlertTemplate>();
		public List<MobileProvider> MobileProviders = new List<MobileProvider>();
		public Dictionary<long, string> ProviderDomains = new Dictionary<long, string>();
		public List<TravelMemoDestination> Destinations = new List<TravelMemoDestination>();
		public List<string> BillPayDisclosures = new List<string>();
		public List<UserData> Users = new List<UserData>();
		public List<string> ContactMessages = new List<string>();

		[JsonIgnore] public Dictionary<string, Session> Sessions = new Dictionary<string, Session>();
		[JsonIgnore] public long NextId = 100000;

		public static State Load(string file)
		{
			// Dates in the seed are written relative to the day the server starts: "@today-3".
			string json = System.Text.RegularExpressions.Regex.Replace(File.ReadAllText(file), "\"@today([+-]\\d+)?\"",
				m => "\"" + DateTime.Today.AddDays(m.Groups[1].Success ? int.Parse(m.Groups[1].Value) : 0).ToString("yyyy-MM-ddTHH:mm:ss") + "\"");
			var state = JsonConvert.DeserializeObject<State>(json);
			foreach (var u in state.Users)
				u.Init();
			return state;
		}

		public UserData FindUser(string name)
		{
			return Users.FirstOrDefault(u => string.Equals(u.UserName, name?.Trim(), StringComparison.OrdinalIgnoreCase));
		}

		public long NewId()
		{
			return ++NextId;
		}

		public double TimeoutMinutes
		{
			get { return Settings.TryGetValue("TimeoutMinutes", out var t) && double.TryParse(t, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var m) ? m : 5; }
		}
	}

	/// <summary>A question the user answers after the password, with its accepted answer.</summary>
	public class Challenge
	{
		/// <summary>A screen's item name ("Two-Step Verification": the authenticator's code); ScreenChallenge when left out.</summary>
		public string Name;
		public string Question;
		public string Answer;
	}

	public class CardData
	{
		public CardBlock Block;
		public CardControlContactInformation Contact;
		public Dictionary<string, CardControlAlertSettings> Alerts = new Dictionary<string, CardControlAlertSettings>();
		public List<TravelMemo> Memos = new List<TravelMemo>();
	}

	public class AlertData
	{
		public Guid UniqueID;
		public eAlertTrigger Trigger;
	}

	public class MessageData
	{
		public string Folder;
		public SecureMessage Message;
	}

	public class Attachment
	{
		public long ID;
		public string Name;
		public string Contents;
	}

	public class ProjectData
	{
		public Project Project;
		public List<ProjectStep> Steps = new List<ProjectStep>();
		public Dictionary<long, List<string>> Answers = new Dictionary<long, List<string>>();
	}

	public class BillPayee
	{
		public int Id;
		public string Name;
		public string Account;
		public bool CanRush;
	}

	public class BillPayment
	{
		public int Id;
		public int PayeeId;
		public int FromAccountId;
		public decimal Amount;
		public DateTime Date;
		public bool Rush;
		public bool IsTransfer;
		public string Status = "Scheduled";
		public string Confirmation;
	}

	/// <summary>One user of the bank with everything the app can see or change.</summary>
	public class UserData
	{
		public string UserName;
		public string Password;
		public string Pin;
		public string FullName;
		public string Email;
		public string MobilePhone;
		public bool Locked;
		public int Failures;
		public bool IsAdmin;
		public List<Challenge> Challenges = new List<Challenge>();
		/// <summary>The side in pixels of the user's own picture in the image challenge (the phone tells pictures by their size); 0 for none.</summary>
		public int Picture;
		/// <summary>Screens (Screen enum names) that ask a question before they open, once a session.</summary>
		public Dictionary<string, Challenge> ScreenChallenges = new Dictionary<string, Challenge>();
		public SessionData Features = new SessionData();
		public List<string> Devices = new List<string>();
		public Dictionary<string, string> FirebaseTokens = new Dictionary<string, string>();
		public string DeviceNickname;
		public bool SnapBalances;
		public DateTime PasswordChanged = DateTime.Today;
		public bool NeedChangeUserID;
		public string MultiKeyCookie;
		public string TwoStepKey;

		public List<Account> Accounts = new List<Account>();
		public Dictionary<int, List<AccountHist>> History = new Dictionary<int, List<AccountHist>>();
		public Dictionary<int, List<WebCommLoanOption>> LoanOptions = new Dictionary<int, List<WebCommLoanOption>>();
		public List<ScheduledTransfer> Transfers = new List<ScheduledTransfer>();
		public List<PendingDepositListItem> PendingDeposits = new List<PendingDepositListItem>();
		public int DepositSeq;

		public bool BillPayEnrolled;
		/// <summary>Known to the personal finance (Money Desktop) provider; its SSO link is refused otherwise.</summary>
		public bool MoneyDesktopEnrolled;
		public bool BillPayEnrollPending;
		public DateTime BillPayAccepted;
		public BillPayLogin BillPayLogin;
		public List<BillPayee> Payees = new List<BillPayee>();
		public List<BillPayment> BillPayments = new List<BillPayment>();
		/// <summary>Photo payments uploaded on the bill-pay site: the image's size in bytes by confirmation number.</summary>
		public Dictionary<string, long> PhotoPayments = new Dictionary<string, long>();
		public List<P2PPayment> P2PPayments = new List<P2PPayment>();

		public List<MessageData> Messages = new List<MessageData>();
		public List<Attachment> Attachments = new List<Attachment>();
		public List<KeyValuePair<long, string>> MessageContacts = new List<KeyValuePair<long, string>>();
		public List<string> MessageSubjects = new List<string>();

		public List<AlertData> Alerts = new List<AlertData>();
		public eAlertDoNotDisturbSettings DoNotDisturb = new eAlertDoNotDisturbSettings();
		public List<EmailAddressPairing> Emails = new List<EmailAddressPairing>();
		public List<CardData> Cards = new List<CardData>();

		public Dictionary<int, List<Statement>> Statements = new Dictionary<int, List<Statement>>();
		public List<Notice> Notices = new List<Notice>();
		public List<DocumentListItem> Documents = new List<DocumentListItem>();
		public List<ProjectData> Projects = new List<ProjectData>();
		public List<AuthorizeItem> AuthorizeItems = new List<AuthorizeItem>();
		public List<string> SubUsers = new List<string>();
		public NewsfeedResponse Newsfeed;
		public List<UserAgreement> Agreements = new List<UserAgreement>();
		public ChangeAddressInformation Address = new ChangeAddressInformation();

		public void Init()
		{
			foreach (var a in Accounts)
			{
				if (!History.ContainsKey(a.ID))
					History[a.ID] = new List<AccountHist>();
				a.MaskedNumber = Bank.Mask(a.Number);
			}
			foreach (var a in Attachments.Where(a => a.Contents == null))
				a.Contents = Files.Pdf(a.Name + " for " + FullName);
			foreach (var step in Projects.SelectMany(p => p.Steps).Where(s => s.StepType == ProjectStepType.ViewPDF))
				step.Content = new ProjectCustomContent { UniqueID = Guid.NewGuid(), Title = step.DisplayName, Format = ProjectContentFormat.PDFBase64,
					Content = Files.Pdf(step.DisplayName + ". Your verification code is " + Bank.StepCode(step)) };
		}

		public Account Account(string number)
		{
			return Accounts.FirstOrDefault(a => a.Number == number) ?? Accounts.FirstOrDefault(a => a.ID.ToString() == number);
		}

		public Account Account(int id)
		{
			return Accounts.FirstOrDefault(a => a.ID == id);
		}

		/// <summary>Changes an account's balances and records the transaction in its history.</summary>
		public void Post(Account acct, double amount, string description, int checkNumber = 0, string docId = null)
		{
			acct.RealTimeBal = Math.Round(acct.RealTimeBal + amount, 2);
			acct.AvailBal = Math.Round(acct.AvailBal + amount, 2);
			var hist = History[acct.ID];
			hist.Insert(0, new AccountHist
			{
				Amount = amount,
				FormatString = "C",
				ResultingBalance = acct.RealTimeBal,
				CheckNumber = checkNumber,
				Code = amount < 0 ? 100 : 200,
				CurrentDay = true,
				Description1 = description,
				Description2 = "",
				Description3 = "",
				DocID = docId ?? "",
				PostingDate = DateTime.Today,
				TransactionDate = DateTime.Now,
				Sequence = hist.Count + 1,
				DateSequence = hist.Count + 1,
				GroupId = "Posted"
			});
		}

		/// <summary>A message from the bank, used to deliver confirmation codes.</summary>
		public void Notify(State state, string subject, string body)
		{
			Messages.Add(new MessageData
			{
				Folder = "Inbox",
				Message = new SecureMessage { ID = state.NewId(), From = "Customer Service", To = FullName, SentDate = DateTime.Now, Subject = subject, Body = body, Attachments = new List<KeyValuePair<long, string>>() }
			});
			Console.WriteLine("[bank] message to " + UserName + ": " + subject + " - " + body);
		}
	}

	/// <summary>A session opened by InitLogOn; LoggedIn once every challenge is answered.</summary>
	public class Session
	{
		public string Id;
		public UserData User;
		public string UserName;
		public string DeviceId;
		public DateTime LastUse;
		public bool LoggedIn;
		public bool PasswordDone;
		public Guid ImagePassword;
		public Dictionary<string, string> Images = new Dictionary<string, string>();
		public Dictionary<Guid, DepositResponse> Deposits = new Dictionary<Guid, DepositResponse>();
		public Dictionary<string, string> Codes = new Dictionary<string, string>();
		public List<long> EditorAttachments = new List<long>();
		public Guid BillPayToken;
		public string AlliedCustomerId;
	}

	/// <summary>Tiny generated files: a one-page PDF with a line of text and a small grey PNG.</summary>
	public static class Files
	{
		public static string Pdf(string text)
		{
			text = text.Replace("\\", "").Replace("(", "[").Replace(")", "]");
			string stream = "BT /F1 14 Tf 40 740 Td (" + text + ") Tj ET";
			var objs = new[]
			{
				"<< /Type /Catalog /Pages 2 0 R >>",
				"<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
				"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /Contents 4 0 R /Resources << /Font << /F1 5 0 R >> >> >>",
				"<< /Length " + stream.Length + " >>\nstream\n" + stream + "\nendstream",
				"<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>"
			};
			var sb = new StringBuilder("%PDF-1.4\n");
			var offsets = new List<int>();
			for (int i = 0; i < objs.Length; i++)
			{
				offsets.Add(sb.Length);
				sb.Append(i + 1).Append(" 0 obj\n").Append(objs[i]).Append("\nendobj\n");
			}
			int xref = sb.Length;
			sb.Append("xref\n0 ").Append(objs.Length + 1).Append("\n0000000000 65535 f \n");
			foreach (var o in offsets)
				sb.Append(o.ToString("D10")).Append(" 00000 n \n");
			sb.Append("trailer\n<< /Size ").Append(objs.Length + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
			return Convert.ToBase64String(Encoding.ASCII.GetBytes(sb.ToString()));
		}

		/// <summary>A grey PNG, 8x4 by default (a blank check image).</summary>
		public static string Png(int width = 8, int height = 4)
		{
			var raw = new List<byte>();
			for (int y = 0; y < height; y++)
			{
				raw.Add(0);
				for (int x = 0; x < width; x++)
					raw.Add(0xC0);
			}
			var z = new MemoryStream();
			using (var zs = new System.IO.Compression.ZLibStream(z, System.IO.Compression.CompressionLevel.Optimal, true))
				zs.Write(raw.ToArray());
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			Chunk(png, "IHDR", new byte[] { 0, 0, 0, (byte)width, 0, 0, 0, (byte)height, 8, 0, 0, 0, 0 });
			Chunk(png, "IDAT", z.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return Convert.ToBase64String(png.ToArray());
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			var t = Encoding.ASCII.GetBytes(type);
			s.Write(BigEndian((uint)data.Length));
			s.Write(t);
			s.Write(data);
			s.Write(BigEndian(Crc(t.Concat(data))));
		}

		static uint Crc(IEnumerable<byte> bytes)
		{
			uint c = 0xFFFFFFFF;
			foreach (var b in bytes)
			{
				c ^= b;
				for (int k = 0; k < 8; k++)
					c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
			}
			return ~c;
		}

		static byte[] BigEndian(uint v)
		{
			return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };
		}
	}
}
