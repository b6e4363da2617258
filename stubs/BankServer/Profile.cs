// Stands in for the bank's services: CoreWCF.svc statements, notices and tax documents (small
// generated PDFs), e-mail/phone/address changes with confirmation codes, projects, transfer
// authorization and the newsfeed, end-of-day and MoneyDesktop calls.
using DeviceBanking.DTO;

namespace BankServer
{
	public partial class Bank
	{
		void RegisterProfile()
		{
			On("C", "GetStatements", c =>
			{
				var a = c.U.Account(c.Int("AccountID")) ?? throw new BankException("The account was not found.");
				var list = c.U.Statements.GetValueOrDefault(a.ID) ?? new List<Statement>();
				return new StatementList
				{
					Success = true, Disclaimer = "Statements are available for 18 months.", ExternalLink = "", ExternalLinkText = "",
					Statements = list, Message = list.Count == 0 ? "There are no statements for this account." : null
				};
			});
			On("C", "GetNotices", c =>
			{
				var a = c.U.Account(c.Int("AccountID")) ?? throw new BankException("The account was not found.");
				return c.U.Notices.Where(n => n.Account == a.Number).ToList();
			});
			On("C", "DownloadStatement", c => StatementPdf(c.U, c.Int("AccountID"), c.Str("StatementID")));
			On("C", "GetStatementUrl", c =>
			{
				StatementPdf(c.U, c.Int("AccountID"), c.Str("StatementID"));
				return c.BaseUrl + "statements/" + c.S.Id + "/" + c.Int("AccountID") + "/" + c.Str("StatementID") + ".pdf";
			});
			On("C", "DownloadNotice", c =>
			{
				var n = c.U.Notices.FirstOrDefault(x => x.GfraCd == c.Str("GfraCd") && x.BranchNr == c.Int("BranchNr")) ?? throw new BankException("The notice was not found.");
				return Files.Pdf(n.Title + " - account " + Mask(n.Account) + " - " + n.Date.ToShortDateString());
			});
			On("C", "GetDocuments", c => c.U.Documents);
			On("C", "DownloadDocument", c =>
			{
				var d = c.U.Documents.FirstOrDefault(x => x.ID == c.Int("DocumentID")) ?? throw new BankException("The document was not found.");
				return Files.Pdf(d.Name + " - " + c.U.FullName + " - account " + d.MaskedAccountNumber);
			});

			// Profile: e-mail and phone changes are confirmed with a code the bank sends as a secure message.
			On("C", "GetEmailAddresses", c => c.U.Emails);
			On("C", "ChangeEmailAddress", c =>
			{
				string old = c.Str("OldEmail"), neu = c.Str("NewEmail");
				if (c.U.Emails.All(e => !string.Equals(e.EmailAddress, old, StringComparison.OrdinalIgnoreCase)))
					return new ChangeEmailResponse { Success = false, Message = "The current e-mail address was not found." };
				if (!ValidEmail(neu))
					return new ChangeEmailResponse { Success = false, Message = "The new e-mail address is not valid." };
				SendEmailCode(c, old, neu);
				return new ChangeEmailResponse { Success = true, NeedsConfirmationCode = true, Message = "A confirmation code was sent to " + neu + "." };
			});
			On("C", "ResendChangeEmailConfirmationCode", c =>
			{
				if (!c.S.Codes.ContainsKey("email:" + c.Str("OldEmail") + ">" + c.Str("NewEmail")))
					return false;
				SendEmailCode(c, c.Str("OldEmail"), c.Str("NewEmail"));
				return true;
			});
			On("C", "SubmitChangeEmailConfirmationCode", c =>
			{
				string old = c.Str("OldEmail"), neu = c.Str("NewEmail"), key = "email:" + old + ">" + neu;
				if (!c.S.Codes.TryGetValue(key, out var code) || code != c.Str("Code")?.Trim())
					return new ChangeEmailResponse { Success = false, NeedsConfirmationCode = true, Message = "The confirmation code is incorrect." };
				c.S.Codes.Remove(key);
				foreach (var e in c.U.Emails.Where(e => string.Equals(e.EmailAddress, old, StringComparison.OrdinalIgnoreCase)))
					e.EmailAddress = neu;
				if (string.Equals(c.U.Email, old, StringComparison.OrdinalIgnoreCase))
					c.U.Email = neu;
				return new ChangeEmailResponse { Success = true, Message = "Your e-mail address has been changed." };
			});
			On("C", "GetMobilePhoneNumber", c => c.U.MobilePhone ?? "");
			On("C", "SendMobilePhoneChangeValidationCode", c =>
			{
				string phone = Digits(c.Str("MobilePhoneNumber"));
				if (phone.Length != 10)
					return false;
				c.S.Codes["phone:" + phone] = Code();
				c.U.Notify(St, "Mobile phone validation code", "Your validation code for " + phone + " is " + c.S.Codes["phone:" + phone]);
				return true;
			});
			On("C", "VerifyMobilePhoneChangeValidationCode", c =>
			{
				string phone = Digits(c.Str("MobilePhoneNumber"));
				if (!c.S.Codes.TryGetValue("phone:" + phone, out var code) || code != c.Str("Code")?.Trim())
					return false;
				c.S.Codes.Remove("phone:" + phone);
				c.U.MobilePhone = phone;
				return true;
			});
			On("C", "ChangeAddress", c =>
			{
				var info = c.Get<ChangeAddressInformation>("AddressInformation") ?? new ChangeAddressInformation();
				bool ok = !string.IsNullOrWhiteSpace(info.NewAddressLine1) && !string.IsNullOrWhiteSpace(info.NewCity)
					&& (info.NewInternational ? !string.IsNullOrWhiteSpace(info.NewCountry) : !string.IsNullOrWhiteSpace(info.NewState) && Digits(info.NewZip).Length >= 5);
				if (!ok)
				{
					info.Success = false;
					info.Message = "Enter the street, city and state with ZIP code (or country).";
					return info;
				}
				var cur = c.U.Address;
				c.U.Address = new ChangeAddressInformation
				{
					OldInternational = cur.NewInternational, OldAddressLine1 = cur.NewAddressLine1, OldAddressLine2 = cur.NewAddressLine2, OldCity = cur.NewCity,
					OldState = cur.NewState, OldStateProvince = cur.NewStateProvince, OldCountry = cur.NewCountry, OldZip = cur.NewZip, OldZipPostal = cur.NewZipPostal,
					OldPhoneNumber = cur.NewPhoneNumber,
					NewInternational = info.NewInternational, NewAddressLine1 = info.NewAddressLine1, NewAddressLine2 = info.NewAddressLine2, NewCity = info.NewCity,
					NewState = info.NewState, NewStateProvince = info.NewStateProvince, NewCountry = info.NewCountry, NewZip = info.NewZip, NewZipPostal = info.NewZipPostal,
					NewPhoneNumber = string.IsNullOrWhiteSpace(info.NewPhoneNumber) ? cur.NewPhoneNumber : info.NewPhoneNumber,
					Success = true, Message = "Your address has been changed."
				};
				return c.U.Address;
			});

			// Projects
			On("C", "GetProjects", c => c.U.Projects.Select(p => p.Project).ToList());
			On("C", "DeclineProject", c => SetProjectStatus(c, p => p.CanDecline, "Declined"));
			On("C", "PostponeProject", c => SetProjectStatus(c, p => p.CanPostpone, "Postponed"));
			On("C", "GetProjectSteps", c => Project(c, c.Long("ProjectID")).Steps);
			On("C", "GetMobileProviders", c => St.MobileProviders, Anon);
			On("C", "AcceptAgreement", c => Complete(c, Step(c, ProjectStepType.Agreement)));
			On("C", "CompleteTwoStepVerificationSetup", c =>
			{
				var step = Step(c, ProjectStepType.TwoStepVerificationSetup);
				return c.U.TwoStepKey != null && Complete(c, step);
			});
			On("C", "VerifyPDFCode", c =>
			{
				var step = Step(c, ProjectStepType.ViewPDF);
				return StepCode(step) == c.Str("Code")?.Trim() && Complete(c, step);
			});
			On("C", "SendEmailCode", c =>
			{
				var step = Step(c, null);
				string email = c.Str("EmailAddress");
				if (c.Long("MobileProviderID") != 0 && St.ProviderDomains.TryGetValue(c.Long("MobileProviderID"), out var domain))
					email = Digits(email) + "@" + domain;
				if (!ValidEmail(email))
					return false;
				c.S.Codes["step:" + step.ID] = Code() + " " + email;
				c.U.Notify(St, "Verification code", "Your verification code for " + email + " is " + c.S.Codes["step:" + step.ID].Split(' ')[0]);
				return true;
			});
			On("C", "VerifyEmailCode", c =>
			{
				var step = Step(c, null);
				if (!c.S.Codes.TryGetValue("step:" + step.ID, out var sent) || sent.Split(' ')[0] != c.Str("Code")?.Trim())
					return false;
				string email = sent.Split(' ')[1];
				if (c.U.Emails.All(e => e.EmailAddress != email))
					c.U.Emails.Add(new EmailAddressPairing { EmailAddress = email, Alerts = new List<string> { "Statements" } });
				foreach (var e in step.EmailAddresses ?? new List<BouncingEmailAddress>())
					if (e.EmailAddress == email)
						e.IsValidated = true;
				return Complete(c, step);
			});
			On("C", "SendBouncedEmailCode", c =>
			{
				var step = Step(c, ProjectStepType.FixBouncingEmail);
				string neu = c.Str("EmailAddress"), old = c.Str("OldEmailAddress");
				if (!ValidEmail(neu) || step.EmailAddresses?.Any(e => e.EmailAddress == old) != true)
					return "false";
				c.S.Codes["step:" + step.ID] = Code() + " " + neu + " " + old;
				c.U.Notify(St, "Verification code", "Your verification code for " + neu + " is " + c.S.Codes["step:" + step.ID].Split(' ')[0]);
				return "true";
			});
			On("C", "VerifyBouncedEmailCode", c =>
			{
				var step = Step(c, ProjectStepType.FixBouncingEmail);
				if (!c.S.Codes.TryGetValue("step:" + step.ID, out var sent) || sent.Split(' ')[0] != c.Str("Code")?.Trim())
					return false;
				var parts = sent.Split(' ');
				foreach (var e in step.EmailAddresses.Where(e => e.EmailAddress == parts[2]))
				{
					e.EmailAddress = parts[1];
					e.IsValidated = true;
				}
				foreach (var e in c.U.Emails.Where(e => e.EmailAddress == parts[2]))
					e.EmailAddress = parts[1];
				return Complete(c, step);
			});
			On("C", "SelectAccounts", c =>
			{
				var step = Step(c, null);
				var ids = c.Get<List<int>>("AccountIDs") ?? new List<int>();
				if (ids.Count == 0 || ids.Any(id => step.Accounts.All(a => a.ID != id)) || (step.RequireAllAccounts && ids.Count != step.Accounts.Count))
					return false;
				foreach (var a in step.Accounts)
					a.Selected = ids.Contains(a.ID);
				return Complete(c, step);
			});
			On("C", "SubmitSurveyAnswers", c =>
			{
				var step = Step(c, ProjectStepType.SurveyQuestion);
				var answers = c.Get<List<string>>("Answers") ?? new List<string>();
				if (answers.Count == 0 || answers.Any(string.IsNullOrWhiteSpace))
					return "Please answer the question.";
				if (step.Completed != null && !step.AllowAnswerChangeAfterComplete)
					return "This question was already answered.";
				if (step.AnswerType == ProjectStepAnswerType.MultipleChoice && answers.Any(a => step.MultipleChoiceAnswers.All(m => m.ID.ToString() != a && m.Text != a)))
					return "Choose one of the answers.";
				if ((step.AnswerType == ProjectStepAnswerType.Numeric || step.AnswerType == ProjectStepAnswerType.Currency)
					&& answers.Any(a => !decimal.TryParse(a, out var d) || d < step.MinAnswer || (step.MaxAnswer > 0 && d > step.MaxAnswer)))
					return "Enter a number between " + step.MinAnswer + " and " + step.MaxAnswer + ".";
				ProjectOf(c, step).Answers[step.ID] = answers;
				Complete(c, step);
				return "success";
			});
			On("C", "GetRedirectProject", c => c.U.Projects.FirstOrDefault(p => p.Project.Status == "Required")?.Project);

			// Authorize
			On("C", "GetAuthorizeItems", c => c.U.AuthorizeItems);
			On("C", "AuthorizeTransaction", c =>
			{
				var item = AuthItem(c);
				c.U.AuthorizeItems.Remove(item);
				return item.BatchName + " for " + item.Amount.ToString("C") + " was authorized.<br/>Confirmation: " + St.NewId();
			});
			On("C", "DenyTransaction", c => c.U.AuthorizeItems.Remove(AuthItem(c)));

			// Misc
			On("C", "IsEOD", c => St.Settings.GetValueOrDefault("EodProcessing") == "True");
			On("C", "GetNewsfeedResponse", c => c.U.Newsfeed);
			On("C", "GetMoneyDesktopUrl", c => !c.U.Features.MoneyDesktopEnabled ? "" : c.U.MoneyDesktopEnrolled ? c.BaseUrl + "sso/moneydesktop?user=" + Uri.EscapeDataString(c.U.UserName)
				: throw new BankException(c.U.Features.MoneyDesktopDisplayName + " has no profile for " + c.U.UserName + "."));
		}

		public static string StatementPdf(UserData u, int accountId, string statementId)
		{
			var a = u.Account(accountId) ?? throw new BankException("The account was not found.");
			var st = u.Statements.GetValueOrDefault(a.ID)?.FirstOrDefault(s => s.ID == statementId) ?? throw new BankException("The statement was not found.");
			return Files.Pdf("Statement " + st.ID + " - " + u.FullName + " - account " + a.MaskedNumber + " - " + st.StartDate.ToShortDateString() + " to "
				+ (st.EndDate ?? st.StartDate.AddMonths(1)).ToShortDateString());
		}

		void SendEmailCode(Call c, string old, string neu)
		{
			string code = Code();
			c.S.Codes["email:" + old + ">" + neu] = code;
			c.U.Notify(St, "E-mail change confirmation", "Your confirmation code for " + neu + " is " + code);
		}

		static string Digits(string s)
		{
			return new string((s ?? "").Where(char.IsDigit).ToArray());
		}

		ProjectData Project(Call c, long id)
		{
			return c.U.Projects.FirstOrDefault(p => p.Project.ID == id || p.Project.UserProjectID == id) ?? throw new BankException("The project was not found.");
		}

		ProjectData ProjectOf(Call c, ProjectStep step)
		{
			return c.U.Projects.First(p => p.Steps.Contains(step));
		}

		ProjectStep Step(Call c, ProjectStepType? type)
		{
			var step = c.U.Projects.SelectMany(p => p.Steps).FirstOrDefault(s => s.ID == c.Long("UserProjectStepID"));
			if (step == null || (type != null && step.StepType != type))
				throw new BankException("The project step was not found.");
			return step;
		}

		/// <summary>The code printed in a ViewPDF step's document.</summary>
		public static string StepCode(ProjectStep step)
		{
			return (step.ID * 7919 % 900000 + 100000).ToString();
		}

		bool Complete(Call c, ProjectStep step)
		{
			step.Completed = DateTime.Now;
			var p = ProjectOf(c, step);
			p.Project.Status = p.Steps.All(s => s.Completed != null) ? "Completed" : "In Progress";
			return true;
		}

		bool SetProjectStatus(Call c, Func<Project, bool> allowed, string status)
		{
			var p = Project(c, c.Long("ProjectID")).Project;
			if (!allowed(p))
				return false;
			p.Status = status;
			return true;
		}

		AuthorizeItem AuthItem(Call c)
		{
			long id = c.Get<AuthorizeItem>("Item")?.ID ?? 0;
			return c.U.AuthorizeItems.FirstOrDefault(i => i.ID == id) ?? throw new BankException("The transaction was not found.");
		}
	}
}
