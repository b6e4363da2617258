// Stands in for the bank's services: the three SOAP 1.1 parts. Optimus (instance id and the bank
// address, which is this server's own base URL), the settings service PfmService.svc (FT, FS, FL,
// FP3) and the bill-pay MobileService.asmx. Optimus and settings requests are checked with the
// project's CFramework seal and read with the same tags COptimusData and CAppSettings use.
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using DataAccess;
using BP = DataAccess.wrBillPayService;

namespace BankServer
{
	public partial class Bank
	{
		static readonly XNamespace SoapNs = "http://schemas.xmlsoap.org/soap/envelope/";
		const string BillPayNs = "http://mobile.billpaysite.com/";

		/// <summary>The operation element of a SOAP body and the unsealed text of its XmlRequest child.</summary>
		static (XElement Op, string Request) ReadSendRequest(string body)
		{
			var op = XDocument.Parse(body).Root.Element(SoapNs + "Body").Elements().First();
			string request = op.Elements().FirstOrDefault(e => e.Name.LocalName == "XmlRequest")?.Value.Trim() ?? "";
			var fwk = new CFramework();
			if (!fwk.IsSealed(request) || !fwk.SealIsUnbroken(ref request))
				throw new BankException("The message seal is broken.");
			return (op, request);
		}

		static string SendRequestReply(XElement op, string result)
		{
			XNamespace ns = op.Name.Namespace;
			return new XElement(SoapNs + "Envelope", new XAttribute(XNamespace.Xmlns + "s", SoapNs.NamespaceName),
				new XElement(SoapNs + "Body", new XElement(ns + (op.Name.LocalName + "Response"), new XElement(ns + (op.Name.LocalName + "Result"), result)))).ToString(SaveOptions.DisableFormatting);
		}

		string Optimus(string body, string baseUrl)
		{
			var (op, request) = ReadSendRequest(body);
			var fwk = new CFramework();
			string reply;
			if (fwk.xmlExists(request, "<OPTIMUS_PROD_INSTANCE_RQ>"))
			{
				fwk.getXmlRQ(request, "<OPTIMUS_PROD_INSTANCE_RQ>");
				long version = fwk.readXmlLong("<PRODUCT_VERSION_ID>"), customer = fwk.readXmlLong("<CUSTOMER_ID>");
				reply = "<OPTIMUS_PROD_INSTANCE_RS>" + fwk.addToken("<PRODUCT_INSTANCE_ID>", (customer * 1000 + version % 1000).ToString()) + "</OPTIMUS_PROD_INSTANCE_RS>";
			}
			else
			{
				fwk.getXmlRQ(request, "<OPTIMUS_CLIENT_ENDPOINT_RQ>");
				bool known = fwk.readXml("<ACTION>") == "Find" && fwk.readXmlLong("<PRODUCT_INSTANCE_ID>") > 0;
				reply = "<OPTIMUS_CLIENT_ENDPOINT_RS><CLIENT_ENDPOINTS>" + fwk.addToken("<ADDRESS_TX>", known ? baseUrl : "")
					+ fwk.addToken("<ADDRESS_TX>", known ? fwk.Encrypt25("127.0.0.1") : "") + "</CLIENT_ENDPOINTS></OPTIMUS_CLIENT_ENDPOINT_RS>";
			}
			return SendRequestReply(op, reply);
		}

		string Pfm(string body, string baseUrl)
		{
			var (op, request) = ReadSendRequest(body);
			var fwk = new CFramework();
			fwk.getXmlRQ(request, "<SETTINGRQ>");
			var sb = new StringBuilder("<SETTINGRS>");
			switch (fwk.readXml("<ACTION>"))
			{
				case "FT":
					sb.Append(fwk.addToken("<TIMESTAMP>", fwk.dateTime2XmlTs(Started)));
					break;
				case "FS":
					sb.Append(fwk.addToken("<SPLASH>", Files.Png()));
					break;
				case "FL":
					sb.Append("<LOCATIONS>");
					foreach (var l in St.Locations)
						sb.Append("<LOCATION>").Append(fwk.addToken("<DISPLAY_NM>", l.DisplayName)).Append(fwk.addToken("<ADDRESS1>", l.Address1))
							.Append(fwk.addToken("<ADDRESS2>", l.Address2 ?? "")).Append(fwk.addToken("<CITY>", l.City)).Append(fwk.addToken("<STATE>", l.State))
							.Append(fwk.addToken("<ZIP>", l.Zip.ToString())).Append(fwk.addToken("<PHONE>", l.Phone.ToString()))
							.Append(fwk.addToken("<LATITUDE>", l.Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture)))
							.Append(fwk.addToken("<LONGITUDE>", l.Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture)))
							.Append(fwk.addToken("<ISATM>", l.IsATM ? "true" : "false")).Append(fwk.addToken("<SHOWONMAP>", l.ShowOnMap ? "true" : "false"))
							.Append(fwk.addToken("<SEQUENCE>", l.Sequence.ToString())).Append(fwk.addToken("<ADDITIONALINFO1>", l.AdditionalInfo1 ?? ""))
							.Append(fwk.addToken("<ADDITIONALINFO2>", l.AdditionalInfo2 ?? "")).Append(fwk.addToken("<ADDITIONALINFO3>", l.AdditionalInfo3 ?? "")).Append("</LOCATION>");
					sb.Append("</LOCATIONS>");
					break;
				case "FP3":
					sb.Append("<SETTINGS>");
					foreach (var s in St.Settings)
						sb.Append("<SETTING>").Append(fwk.addToken("<SETTING_NM>", s.Key)).Append(fwk.addToken("<SETTING_TX>", s.Value.Replace("@base/", baseUrl))).Append("</SETTING>");
					sb.Append("</SETTINGS>");
					break;
				default:
					throw new BankException("Unknown settings action.");
			}
			return SendRequestReply(op, sb.Append("</SETTINGRS>").ToString());
		}

		/// <summary>When the settings were last changed: the server's start.</summary>
		static readonly DateTime Started = DateTime.UtcNow;

		// ---- Bill pay (MobileService.asmx), XmlSerializer types of DataAccess.wrBillPayService ----

		static T FromXml<T>(XElement e)
		{
			if (e == null)
				return default(T);
			var ser = new XmlSerializer(typeof(T), new XmlRootAttribute(e.Name.LocalName) { Namespace = BillPayNs });
			using (var r = e.CreateReader())
				return (T)ser.Deserialize(r);
		}

		static XElement ToXml<T>(string name, T value)
		{
			var doc = new XDocument();
			var ser = new XmlSerializer(typeof(T), new XmlRootAttribute(name) { Namespace = BillPayNs });
			using (var w = doc.CreateWriter())
				ser.Serialize(w, value);
			return doc.Root;
		}

		(int, string, Guid) BillPaySoap(string body, string cookie)
		{
			XElement op;
			try
			{
				op = XDocument.Parse(body).Root.Element(SoapNs + "Body").Elements().First();
			}
			catch (Exception)
			{
				return (400, Fault("Bad request"), Guid.Empty);
			}
			string name = op.Name.LocalName;
			XElement Arg(string n) => op.Elements().FirstOrDefault(e => e.Name.LocalName == n);
			var user = FromXml<BP.User>(Arg("user"));
			var payment = FromXml<BP.Payment>(Arg("payment"));
			var payee = FromXml<BP.Payee>(Arg("payee"));
			var entity = (BP.Entity)user ?? (BP.Entity)payment ?? payee;
			// The token travels in each entity; the session cookie (the client keeps cookies) covers
			// entities the client built without one.
			Guid token = entity != null && entity.Token != Guid.Empty ? entity.Token : Guid.TryParse(cookie, out var c) ? c : Guid.Empty;
			var session = St.Sessions.Values.FirstOrDefault(s => s.BillPayToken == token && token != Guid.Empty && s.LoggedIn);
			var u = session?.User;
			object result;
			string response = "OK";
			if (u == null)
			{
				result = false;
				response = "Your bill pay session is not valid.";
				if (name == "GetPayeeList" || name == "GetAccountList" || name == "GetScheduled" || name == "GetHistory" || name == "GetShortcuts" || name == "GetDisclosures" || name == "GetProcessDates")
					result = null;
			}
			else
				result = BillPayOp(name, u, user, payment, payee, Arg("type")?.Value, ref response);
			if (result is string fault)
				return (500, Fault(fault), Guid.Empty);
			foreach (var e in (result as BP.Entity[] ?? new BP.Entity[0]).Append(entity).Where(e => e != null && u != null))
			{
				e.Token = token;
				e.Login = u.UserName;
			}
			entity ??= new BP.User();
			entity.Response = response;
			var reply = new XElement(XName.Get(name + "Response", BillPayNs));
			string resultName = name + "Result";
			switch (result)
			{
				case null: break;
				case bool b: reply.Add(new XElement(XName.Get(resultName, BillPayNs), b ? "true" : "false")); break;
				case BP.Payee[] p: reply.Add(ToXml(resultName, p)); break;
				case BP.Account[] a: reply.Add(ToXml(resultName, a)); break;
				case BP.Payment[] p: reply.Add(ToXml(resultName, p)); break;
				case string[] s: reply.Add(ToXml(resultName, s)); break;
				case DateTime[] d: reply.Add(ToXml(resultName, d)); break;
				case XElement x: reply.Add(new XElement(XName.Get(resultName, BillPayNs), x)); break;
			}
			if (user != null)
				reply.Add(ToXml("user", user));
			else if (payment != null)
				reply.Add(ToXml("payment", payment));
			else if (payee != null)
				reply.Add(ToXml("payee", payee));
			return (200, new XElement(SoapNs + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", SoapNs.NamespaceName), new XElement(SoapNs + "Body", reply)).ToString(SaveOptions.DisableFormatting), u == null ? Guid.Empty : token);
		}

		static string Fault(string message)
		{
			return new XElement(SoapNs + "Envelope", new XElement(SoapNs + "Body", new XElement(SoapNs + "Fault",
				new XElement("faultcode", "soap:Server"), new XElement("faultstring", message)))).ToString(SaveOptions.DisableFormatting);
		}

		object BillPayOp(string name, UserData u, BP.User user, BP.Payment payment, BP.Payee payee, string type, ref string response)
		{
			switch (name)
			{
				case "SubscriberValidation":
					return u.UserName == user.Login;
				case "GetDisclosures":
					// Only a user who has not accepted them yet has disclosures to read.
					return u.BillPayAccepted == DateTime.MinValue ? St.BillPayDisclosures.ToArray() : new string[0];
				case "ActivateUser":
					if (u.BillPayAccepted == DateTime.MinValue)
						u.BillPayAccepted = DateTime.Now;
					user.Accepted = u.BillPayAccepted;
					return true;
				case "GetAccountList":
					return u.Accounts.Where(a => type == "Outbound" ? a.AllowDeposit : a.AllowWithdraw && (a.Type == DeviceBanking.DTO.AcctType.DDA || a.Type == DeviceBanking.DTO.AcctType.SAV))
						.Where(Usable).Select(a => new BP.Account
						{
							Id = a.ID, Name = a.NickName ?? a.Display, Number = a.MaskedNumber, CanRush = a.Type == DeviceBanking.DTO.AcctType.DDA,
							PFType = a.Type == DeviceBanking.DTO.AcctType.SAV ? BP.PayFromAccountType.Savings : BP.PayFromAccountType.Checking
						}).ToArray();
				case "GetPayeeList":
					return u.Payees.Select(p => new BP.Payee
					{
						Id = p.Id, Name = p.Name, Account = p.Account, RushOptions = BP.RushOptions.Standard | (p.CanRush ? BP.RushOptions.NextDay : BP.RushOptions.None)
					}).ToArray();
				case "GetScheduled":
					return u.BillPayments.Where(p => p.Status == "Scheduled").OrderBy(p => p.Date).Select(p => ToPayment(u, p)).ToArray();
				case "GetHistory":
					return u.BillPayments.Where(p => p.Status != "Scheduled").OrderByDescending(p => p.Date).Select(p => ToPayment(u, p)).ToArray();
				case "GetShortcuts":
					return u.BillPayments.GroupBy(p => p.PayeeId).Select(g => ToPayment(u, g.OrderByDescending(p => p.Date).First())).ToArray();
				case "GetProcessDates":
					return ProcessDates().ToArray();
				case "GetDeliverByDates":
				{
					var rows = ProcessDates().Select(d => new XElement("Table", new XElement("DeliverByDate", d.AddDays(payee?.Id > 0 && u.Payees.Any(p => p.Id == payee.Id && p.CanRush) ? 1 : 3).ToString("s")),
						new XElement("ProcessDate", d.ToString("s"))));
					XNamespace diffgr = "urn:schemas-microsoft-com:xml-diffgram-v1";
					return new XElement(diffgr + "diffgram", new XAttribute(XNamespace.Xmlns + "diffgr", diffgr.NamespaceName), new XElement("NewDataSet", rows));
				}
				case "GetDeliveryOptions":
				{
					var p = u.Payees.FirstOrDefault(x => x.Id == payee.Id);
					if (p == null)
					{
						response = "The payee was not found.";
						return false;
					}
					payee.RushOptions = BP.RushOptions.Standard | (p.CanRush ? BP.RushOptions.NextDay : BP.RushOptions.None);
					return true;
				}
				case "GetLastPaid":
				{
					var last = u.BillPayments.Where(p => p.PayeeId == payment.To && p.Status != "Scheduled").OrderByDescending(p => p.Date).FirstOrDefault();
					if (last == null)
						return false;
					payment.LastDate = last.Date;
					payment.LastAmount = last.Amount;
					return true;
				}
				case "SubmitPayment":
				case "SubmitTransfer":
				case "EditPayment":
				{
					var existing = name == "EditPayment" ? u.BillPayments.FirstOrDefault(p => p.Id == payment.Id && p.Status == "Scheduled") : null;
					var from = u.Account(payment.From);
					var toPayee = u.Payees.FirstOrDefault(p => p.Id == payment.To);
					var toAcct = u.Account(payment.To);
					bool transfer = name == "SubmitTransfer" || existing != null && existing.IsTransfer;
					string error = name == "EditPayment" && existing == null ? "The payment was not found or can no longer be changed."
						: from == null || !from.AllowWithdraw ? "Choose an account to pay from."
						: transfer ? (toAcct == null ? "Choose an account to transfer to." : null)
						: toPayee == null ? "Choose a payee." : null;
					if (error == null && payment.Amount <= 0)
						error = "Enter an amount greater than zero.";
					if (error == null && payment.Date.Date < DateTime.Today)
						error = "The payment date cannot be in the past.";
					if (error != null)
					{
						response = error;
						return false;
					}
					var bp = existing ?? new BillPayment { Id = (int)St.NewId() };
					bp.PayeeId = payment.To;
					bp.FromAccountId = payment.From;
					bp.Amount = payment.Amount;
					bp.Date = payment.Date.Date;
					bp.Rush = payment.Rush != BP.RushOption.Standard;
					bp.IsTransfer = transfer;
					bp.Confirmation = "BP" + bp.Id;
					if (existing == null)
						u.BillPayments.Add(bp);
					payment.Id = bp.Id;
					payment.Confirmation = bp.Confirmation;
					payment.Status = BP.PaymentStatus.Scheduled;
					payment.EstimatedArrival = bp.Date.AddDays(bp.Rush ? 1 : 3);
					response = (name == "EditPayment" ? "Payment changed. " : "Payment scheduled. ") + "Confirmation " + bp.Confirmation;
					return true;
				}
				case "StopPayment":
				{
					var p = u.BillPayments.FirstOrDefault(x => x.Id == payment.Id && x.Status == "Scheduled");
					if (p == null)
					{
						response = "The payment was not found or has already been processed.";
						return false;
					}
					p.Status = "Cancelled";
					payment.Status = BP.PaymentStatus.Cancelled;
					response = "Payment " + p.Confirmation + " was stopped.";
					return true;
				}
			}
			return "Unknown operation " + name;
		}

		static IEnumerable<DateTime> ProcessDates()
		{
			var d = DateTime.Today.AddDays(-1);
			for (int i = 0; i < 20; i++)
				yield return d = NextBusinessDay(d);
		}

		static BP.Payment ToPayment(UserData u, BillPayment p)
		{
			var from = u.Account(p.FromAccountId);
			var payee = p.IsTransfer ? null : u.Payees.FirstOrDefault(x => x.Id == p.PayeeId);
			var toAcct = p.IsTransfer ? u.Account(p.PayeeId) : null;
			return new BP.Payment
			{
				Id = p.Id, To = p.PayeeId, ToName = payee?.Name ?? toAcct?.NickName ?? toAcct?.Display, ToNumber = payee?.Account ?? toAcct?.MaskedNumber,
				From = p.FromAccountId, FromName = from?.NickName ?? from?.Display, FromNumber = from?.MaskedNumber,
				Type = p.IsTransfer ? BP.PaymentType.Transfer : BP.PaymentType.Payment, Amount = p.Amount, Date = p.Date, LastDate = p.Date, LastAmount = p.Amount,
				Rush = p.Rush ? BP.RushOption.NextDay : BP.RushOption.Standard, Method = p.IsTransfer ? BP.PaymentMethod.Transfer : BP.PaymentMethod.Electronic,
				EstimatedArrival = p.Date.AddDays(p.Rush ? 1 : 3), Confirmation = p.Confirmation, Status = Enum.Parse<BP.PaymentStatus>(p.Status),
				Product = BP.ProductTypes.Consumer, Login = u.UserName, Response = ""
			};
		}
	}
}
