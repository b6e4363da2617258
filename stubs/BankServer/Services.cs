// Stands in for the bank's services: CoreWCF.svc bill pay (JSON part), P2P, secure messages,
// e-alerts and card control.
using DeviceBanking.DTO;
using Newtonsoft.Json.Linq;

namespace BankServer
{
	public partial class Bank
	{
		void RegisterServices()
		{
			// Bill pay: native iPay (token + SOAP), iPay SSO, or the Allied SSO site.
			On("C", "GetBillPayToken", c =>
			{
				if (!c.U.Features.BillPayEnabled || c.U.Features.AlliedBillPayEnabled || c.U.Features.iPaySSOEnabled)
					throw new BankException("Bill pay is not available for this user.");
				c.S.BillPayToken = Guid.NewGuid();
				return new BillPaySession { Token = c.S.BillPayToken, Id = c.U.UserName, Accepted = c.U.BillPayAccepted, Business = false, Url = c.BaseUrl + "billpay/" };
			});
			On("C", "UpdateBillPayEnrollment", c => c.U.BillPayAccepted = DateTime.Now);
			On("C", "iPayCheckEnrollment", c => new iPayCheckEnrollmentResponse
			{
				Enrolled = c.U.BillPayEnrolled, Pending = c.U.BillPayEnrollPending, NeedsEnrolled = !c.U.BillPayEnrolled && !c.U.BillPayEnrollPending
			});
			On("C", "GetSSOUrl", c =>
			{
				var f = c.U.Features;
				if (f.AlliedBillPayEnabled ? !c.U.BillPayEnrolled : !(f.iPaySSOEnabled && c.U.BillPayEnrolled))
					return "You are not enrolled in bill pay.";
				return c.BaseUrl + "sso/" + (f.AlliedBillPayEnabled ? "alliedbillpay" : "ipay") + "?user=" + Uri.EscapeDataString(c.U.UserName);
			});
			On("C", "IsUserEnrolledBillPay", c => c.U.BillPayEnrolled);
			On("C", "EnrollUserBillPay", c => Enroll(c.U, c.Get<BillPayLogin>("BPLogin"), null));
			On("C", "GetiPayEnrollAccounts", c => c.U.Accounts.Where(a => a.Type == AcctType.DDA && a.AllowWithdraw && Usable(a)).ToList());
			On("C", "iPayEnroll", c => Enroll(c.U, c.Get<BillPayLogin>("Login"), c.Get<Account>("Account")));
			On("C", "GetBillPayLoginInfo", c => c.U.BillPayLogin ?? new BillPayLogin
			{
				FirstName = c.U.FullName.Split(' ')[0], LastName = c.U.FullName.Split(' ').Last(), Email = c.U.Email, Phone = c.U.MobilePhone,
				Address = c.U.Address.NewAddressLine1, City = c.U.Address.NewCity, State = c.U.Address.NewState, Zipcode = c.U.Address.NewZip
			});
			On("C", "UpdateBillPayLoginInfo", c =>
			{
				var login = c.Get<BillPayLogin>("BPLogin");
				if (!ValidLogin(login) || !c.U.BillPayEnrolled)
					return false;
				c.U.BillPayLogin = login;
				return true;
			});

			// P2P
			On("C", "GetP2PSSOUrl", c => c.U.Features.AlternativeP2PEnabled ? c.BaseUrl + "sso/p2p?user=" + Uri.EscapeDataString(c.U.UserName) : "");
			On("C", "GetP2PPayments", c => c.U.P2PPayments.OrderByDescending(p => p.DraftedDate).ToList());
			On("C", "CancelP2PPayment", c =>
			{
				var p = c.U.P2PPayments.FirstOrDefault(x => x.ID == c.Long("PaymentID"));
				if (p == null || !p.Status.ToLower().Contains("waiting"))
					return false;
				p.Status = "Cancelled";
				var a = c.U.Account(p.WithdrawalTransaction.AccountNumber);
				if (a != null)
					c.U.Post(a, (double)p.WithdrawalTransaction.Amount, "P2P payment cancelled: " + p.DepositTransaction.Name);
				return true;
			});
			On("C", "SubmitP2PPayment", c =>
			{
				P2PSubmitPaymentResponse No(string m) => new P2PSubmitPaymentResponse { Success = false, Message = m };
				var p = c.Get<P2PPayment>("Payment");
				var w = p?.WithdrawalTransaction;
				var a = c.U.Account(w?.AccountNumber ?? "");
				if (a == null || !a.AllowWithdraw || !Usable(a))
					return No("Choose an account to pay from.");
				if (w.Amount <= 0)
					return No("Enter an amount greater than zero.");
				if ((decimal)a.AvailBal < w.Amount)
					return No("Insufficient funds in " + a.MaskedNumber + ".");
				if (p.DepositTransaction == null || string.IsNullOrWhiteSpace(p.DepositTransaction.Name) || !ValidEmail(p.DepositTransaction.Email))
					return No("Enter the recipient's name and e-mail address.");
				if (string.IsNullOrWhiteSpace(p.SecretCode))
					return No("Enter a secret code for the recipient.");
				p.ID = St.NewId();
				p.DraftedDate = DateTime.Now;
				p.Status = "Waiting for Recipient";
				w.FormattedAccountNumber = a.MaskedNumber;
				w.FormattedAccountType = a.Type.ToString();
				w.Name = c.U.FullName;
				c.U.P2PPayments.Add(p);
				c.U.Post(a, -(double)w.Amount, "P2P payment to " + p.DepositTransaction.Name);
				return new P2PSubmitPaymentResponse { Success = true, Message = "Your payment to " + p.DepositTransaction.Name + " was sent." };
			});

			// Secure messages
			On("C", "SecureMessagesChangeFolder", c => MessageState(c, c.Str("FolderName") ?? "Inbox", c.Get<DateTime?>("MinDate"), c.Get<DateTime?>("MaxDate")));
			On("C", "SecureMessagesViewMessage", c =>
			{
				var m = FindMessage(c);
				m.Message.Opened = true;
				var st = MessageState(c, m.Folder, null, null);
				string subject = Thread(m.Message.Subject);
				st.SelectedMessage = m.Message;
				st.ThreadMessages = c.U.Messages.Where(x => Thread(x.Message.Subject) == subject).Select(x => x.Message).OrderBy(x => x.SentDate).ToList();
				return st;
			});
			On("C", "SecureMessagesDeleteMessage", c =>
			{
				var m = FindMessage(c);
				string folder = m.Folder;
				if (folder == "Trash")
					c.U.Messages.Remove(m);
				else
					m.Folder = "Trash";
				return MessageState(c, folder, null, null);
			});
			On("C", "SecureMessagesSend", c =>
			{
				var given = c.Get<SecureMessageState>("State") ?? new SecureMessageState();
				var contact = c.U.MessageContacts.FirstOrDefault(k => k.Key == given.EditorContact);
				if (contact.Value == null || string.IsNullOrWhiteSpace(given.EditorSubject) || string.IsNullOrWhiteSpace(given.EditorText))
				{
					var bad = MessageState(c, "Inbox", null, null);
					bad.Success = false;
					bad.Message = "Choose a recipient and enter a subject and a message.";
					return bad;
				}
				c.U.Messages.Add(new MessageData
				{
					Folder = "Sent",
					Message = new SecureMessage
					{
						// a sent message names the other party in From (the app shows it under To, and the sender as "You")
						ID = St.NewId(), From = contact.Value, To = c.U.FullName, SentDate = DateTime.Now, Opened = true, Subject = given.EditorSubject, Body = given.EditorText,
						Attachments = c.U.Attachments.Where(a => c.S.EditorAttachments.Contains(a.ID)).Select(a => new KeyValuePair<long, string>(a.ID, a.Name)).ToList()
					}
				});
				c.S.EditorAttachments.Clear();
				var st = MessageState(c, "Sent", null, null);
				st.Message = "Your message has been sent.";
				return st;
			});
			On("C", "SecureMessagesAttachFile", c =>
			{
				var given = c.Get<SecureMessageState>("State") ?? new SecureMessageState();
				string contents = c.Str("Contents") ?? "";
				var st = MessageState(c, given.SelectedFolder ?? "Inbox", null, null);
				st.ShowEditor = true;
				st.EditorContact = given.EditorContact;
				st.EditorSubject = given.EditorSubject;
				st.EditorText = given.EditorText;
				if (string.IsNullOrEmpty(c.Str("FileName")) || contents.Length * 3 / 4 > st.FileSizeLimitInMB * 1024 * 1024)
				{
					st.Success = false;
					st.Message = "The file is empty or too large.";
					return st;
				}
				var att = new Attachment { ID = St.NewId(), Name = c.Str("FileName"), Contents = contents };
				c.U.Attachments.Add(att);
				c.S.EditorAttachments.Add(att.ID);
				st.EditorFiles = c.U.Attachments.Where(a => c.S.EditorAttachments.Contains(a.ID)).Select(a => a.Name).ToList();
				return st;
			});
			On("C", "SecureMessagesGetAttachmentContent", c =>
				c.U.Attachments.FirstOrDefault(a => a.ID == c.Long("AttachmentID"))?.Contents ?? throw new BankException("The attachment was not found."));
			On("C", "SecureMessagesClearAttachments", c =>
			{
				c.S.EditorAttachments.Clear();
				return true;
			});
			On("C", "SendSecureMessage", c =>
			{
				if (string.IsNullOrWhiteSpace(c.Str("Subject")) || string.IsNullOrWhiteSpace(c.Str("Message")))
					throw new BankException("Enter a subject and a message.");
				var msg = new SecureMessage
				{
					ID = St.NewId(), From = c.U.FullName, To = "Customer Service", SentDate = DateTime.Now, Opened = true, Subject = c.Str("Subject"), Body = c.Str("Message"),
					Attachments = new List<KeyValuePair<long, string>>()
				};
				if (!string.IsNullOrEmpty(c.Str("Attachment")))
				{
					var att = new Attachment { ID = St.NewId(), Name = "attachment.txt", Contents = c.Str("Attachment") };
					c.U.Attachments.Add(att);
					msg.Attachments.Add(new KeyValuePair<long, string>(att.ID, att.Name));
				}
				c.U.Messages.Add(new MessageData { Folder = "Sent", Message = msg });
				return null;
			});
			On("C", "SendMessage", c =>
			{
				if (string.IsNullOrWhiteSpace(c.Str("Comments")) || (!ValidEmail(c.Str("Email")) && string.IsNullOrWhiteSpace(c.Str("Phone"))))
					throw new BankException("Enter your comments and an e-mail address or phone number.");
				St.ContactMessages.Add(c.Str("FirstName") + " " + c.Str("LastName") + " <" + c.Str("Email") + "> " + c.Str("Phone") + ": " + c.Str("Comments"));
				return null;
			}, Anon);

			// e-Alerts
			On("C", "GeteAlertTriggers", c => c.U.Alerts.Select(a => new eAlertTriggerListItem
			{
				UniqueID = a.UniqueID, Name = a.Trigger.Template?.Name, Note = a.Trigger.Note,
				Account = a.Trigger.SelectedAccounts?.Select(x => c.U.Account(x.Number)?.MaskedNumber ?? Mask(x.Number)).FirstOrDefault() ?? ""
			}).ToList());
			On("C", "GeteAlertDoNotDisturbSettings", c => c.U.DoNotDisturb);
			On("C", "SeteAlertDoNotDisturbSettings", c =>
			{
				var s = c.Get<eAlertDoNotDisturbSettings>("Settings");
				if (s == null || (s.Enabled && (!DateTime.TryParse(s.BeginTime, out _) || !DateTime.TryParse(s.EndTime, out _))))
					return false;
				c.U.DoNotDisturb = s;
				return true;
			});
			On("C", "GeteAlertTemplates", c => St.AlertTemplates);
			On("C", "GetFormattedMobileEmail", c =>
			{
				string digits = new string((c.Str("PhoneNumber") ?? "").Where(char.IsDigit).ToArray());
				if (digits.Length == 11 && digits[0] == '1')
					digits = digits.Substring(1);
				if (digits.Length != 10 || !St.ProviderDomains.TryGetValue(c.Long("ProviderID"), out var domain))
					throw new BankException("Enter a 10-digit mobile number and choose a provider.");
				return digits + "@" + domain;
			});
			On("C", "SaveeAlert", c =>
			{
				var t = c.Get<eAlertTrigger>("Alert");
				if (t?.Template == null || St.AlertTemplates.All(x => x.ID != t.Template.ID) || (string.IsNullOrWhiteSpace(t.Email) && string.IsNullOrWhiteSpace(t.MobileEmail)))
					return false;
				if (t.SelectedAccounts != null && t.SelectedAccounts.Any(a => c.U.Account(a.Number) == null))
					return false;
				var existing = c.U.Alerts.FirstOrDefault(a => a.Trigger.ID == t.ID && t.ID != 0);
				if (existing != null)
					existing.Trigger = t;
				else
				{
					t.ID = St.NewId();
					c.U.Alerts.Add(new AlertData { UniqueID = Guid.NewGuid(), Trigger = t });
				}
				return true;
			});
			On("C", "GeteAlertByUniqueID", c =>
				c.U.Alerts.FirstOrDefault(a => a.UniqueID.ToString() == c.Str("UniqueID"))?.Trigger ?? throw new BankException("The alert was not found."));
			On("C", "DeleteeAlert", c => c.U.Alerts.RemoveAll(a => a.Trigger.ID == c.Long("AlertID")) > 0);

			// Card control
			On("C", "GetCards", c => c.U.Cards.Select(x => x.Block).ToList());
			On("C", "GetCard", c => Card(c, c.Str("SafeUniqueID")).Block);
			On("C", "UpdateCard", c =>
			{
				var given = c.Get<CardBlock>("Block");
				var b = Card(c, given?.UniqueID).Block;
				b.CardHolderBlocked = given.CardHolderBlocked;
				b.BlockHighAmountByCardHolder = given.BlockHighAmountByCardHolder;
				b.BlockInternationalByCardHolder = given.BlockInternationalByCardHolder;
				b.BlockNotPresentByCardHolder = given.BlockNotPresentByCardHolder;
				b.Nickname = given.Nickname;
				return null;
			});
			On("C", "GetContactInformation", c => Card(c).Contact);
			On("C", "UpdateContactInformation", c =>
			{
				var info = c.Get<CardControlContactInformation>("ContactInformation");
				if (info == null || !ValidEmail(info.PrimaryEmail) || (!string.IsNullOrEmpty(info.SecondaryEmail) && !ValidEmail(info.SecondaryEmail)))
					return "The e-mail address is not valid.";
				Card(c).Contact = info;
				return "Patched";
			});
			On("C", "GetCardAlertSettings", c =>
			{
				var card = Card(c);
				return AlertIds.Select(id => AlertPairs(card, id)).ToList();
			});
			On("C", "UpdateCardAlertSettings", c =>
			{
				var card = Card(c);
				string id = c.Str("AlertID");
				var s = c.Get<CardControlAlertSettings>("AlertSettings");
				// the saved pairs and a "message" pair: "Success", or why nothing was saved
				var message = new Dictionary<string, object> { { "Key", "message" }, { "Value", "Success" } };
				if (!AlertIds.Contains(id) || s == null || s.highDollarThreshold < 0)
				{
					message["Value"] = "The alert setting is not valid.";
					return new List<Dictionary<string, object>> { message };
				}
				card.Alerts[id] = s;
				var pairs = AlertPairs(card, id);
				pairs.Add(message);
				return pairs;
			});
			On("C", "GetTravelMemos", c => Card(c).Memos);
			On("C", "GetTravelMemoDestinations", c => St.Destinations);
			On("C", "CancelTravelMemo", c =>
			{
				var memo = Card(c).Memos.FirstOrDefault(m => m.MemoID.ToString() == c.Str("MemoID"));
				if (memo == null || memo.Status == "Cancelled")
					return "The travel memo was not found.";
				memo.Status = "Cancelled";
				return "Success";
			});
			On("C", "CreateTravelMemo", c =>
			{
				var card = Card(c);
				var m = c.Get<TravelMemo>("Memo");
				if (m == null || m.Destinations == null || m.Destinations.Count == 0 || string.IsNullOrWhiteSpace(m.TripName))
					return "Enter a trip name and at least one destination.";
				if (m.EndDate.Date < m.StartDate.Date || m.EndDate.Date < DateTime.Today)
					return "The end date must be after the start date and not in the past.";
				if (m.Destinations.Any(d => St.Destinations.All(x => x.Code != d.Code)))
					return "Unknown destination.";
				m.MemoID = St.Users.SelectMany(u => u.Cards).SelectMany(x => x.Memos).Select(x => x.MemoID).DefaultIfEmpty(0).Max() + 1;
				m.Status = "Active";
				card.Memos.Add(m);
				return "Success";
			});
		}

		static readonly string[] AlertIds = { "HIGH_DOLLAR_THRESHOLD", "INTERNATIONAL", "INTERNET", "SYSTEM", "FRAUD" };

		static List<Dictionary<string, object>> AlertPairs(CardData card, string id)
		{
			var s = card.Alerts.GetValueOrDefault(id) ?? new CardControlAlertSettings();
			var list = new List<Dictionary<string, object>>
			{
				new Dictionary<string, object> { { "Key", "primaryEmail" }, { "Value", s.primaryEmail } },
				new Dictionary<string, object> { { "Key", "secondaryEmail" }, { "Value", s.secondaryEmail } },
				new Dictionary<string, object> { { "Key", "sms" }, { "Value", s.sms } }
			};
			if (id == AlertIds[0])
				list.Add(new Dictionary<string, object> { { "Key", "highDollarThreshold" }, { "Value", s.highDollarThreshold } });
			return list;
		}

		CardData Card(Call c, string id = null)
		{
			id ??= c.Get<CardBlock>("Block")?.UniqueID;
			return c.U.Cards.FirstOrDefault(x => x.Block.UniqueID == id) ?? throw new BankException("The card was not found.");
		}

		static bool ValidLogin(BillPayLogin l)
		{
			return l != null && !string.IsNullOrWhiteSpace(l.FirstName) && !string.IsNullOrWhiteSpace(l.LastName) && ValidEmail(l.Email)
				&& !string.IsNullOrWhiteSpace(l.Phone) && !string.IsNullOrWhiteSpace(l.Address) && !string.IsNullOrWhiteSpace(l.Zipcode);
		}

		static bool Enroll(UserData u, BillPayLogin login, Account account)
		{
			if (!ValidLogin(login) || (account != null && u.Account(account.Number) == null))
				return false;
			u.BillPayLogin = login;
			u.BillPayEnrolled = true;
			u.BillPayEnrollPending = false;
			return true;
		}

		static string Thread(string subject)
		{
			subject = subject ?? "";
			while (subject.StartsWith("RE: ", StringComparison.OrdinalIgnoreCase))
				subject = subject.Substring(4);
			return subject;
		}

		MessageData FindMessage(Call c)
		{
			return c.U.Messages.FirstOrDefault(m => m.Message.ID == c.Long("MessageID")) ?? throw new BankException("The message was not found.");
		}

		SecureMessageState MessageState(Call c, string folder, DateTime? min, DateTime? max)
		{
			var folders = new[] { "Inbox", "Sent", "Trash" };
			if (!folders.Contains(folder))
				throw new BankException("Unknown folder " + folder + ".");
			var list = c.U.Messages.Where(m => m.Folder == folder && (min == null || m.Message.SentDate >= min) && (max == null || m.Message.SentDate <= max))
				.Select(m => m.Message).OrderByDescending(m => m.SentDate).ToList();
			return new SecureMessageState
			{
				Success = true,
				Folders = folders.Select(f => new KeyValuePair<string, string>(f, f + (f == "Inbox" ? " (" + c.U.Messages.Count(m => m.Folder == f && !m.Message.Opened) + ")" : ""))).ToList(),
				SelectedFolder = folder,
				FolderMessage = list.Count == 0 ? "There are no messages in this folder." : "",
				FolderMessages = list,
				CheckedMessages = new List<long>(),
				ShowDeleteButton = list.Count > 0,
				ThreadMessages = new List<SecureMessage>(),
				Contacts = c.U.MessageContacts,
				UserSubjects = c.U.MessageSubjects,
				EditorFiles = c.U.Attachments.Where(a => c.S.EditorAttachments.Contains(a.ID)).Select(a => a.Name).ToList(),
				FileSizeLimitInMB = 5
			};
		}
	}
}
