// Stands in for the bank's services: AccessWCF.svc, the login, session, device and profile calls.
// A login is InitLogOn, then GetMultiKeyChallenge rounds (password or saved PIN, then a challenge
// question unless the device holds the user's multi-key cookie) until it answers [].
using System.Security.Cryptography;
using DeviceBanking.DTO;

namespace BankServer
{
	public partial class Bank
	{
		const int MaxFailures = 3;

		void RegisterAccess()
		{
			On("A", "IsLoginDisabled", c => St.Settings.TryGetValue("LoginDisabled", out var d) && d == "True", Anon);
			On("A", "InitLogOn", InitLogOn, Anon);
			On("A", "GetMultiKeyChallenge", MultiKeyChallenge, Pending);
			On("A", "GetMultiKeyChallengeForScreen", c =>
			{
				var screen = Enum.Parse<Screen>(c.Str("Screen") ?? "0");
				var guard = c.U.ScreenChallenges.FirstOrDefault(g => Enum.Parse<Screen>(g.Key) == screen).Value;
				if (guard == null || c.S.Codes.ContainsKey("passed" + (int)screen))
					return new List<MultiKeyInput>();
				c.S.Codes["screen"] = ((int)screen).ToString();
				return new List<MultiKeyInput> { Input(guard.Name ?? "ScreenChallenge", MultiKeyAnswerType.Response, guard.Question) };
			});
			On("A", "GetMultiKeyCookie", c => c.U.MultiKeyCookie ??= Guid.NewGuid().ToString("N"));
			On("A", "LogOff", c => { St.Sessions.Remove(c.S.Id); return null; }, Pending);
			On("A", "RegisterPhone", c =>
			{
				string id = c.Str("DeviceId");
				if (string.IsNullOrEmpty(id) || St.Users.Any(u => u.Devices.Contains(id)))
					return 1;
				c.U.Devices.Add(id);
				c.S.DeviceId = id;
				return 0;
			});
			On("A", "UpdatePhoneNickname", c => c.U.DeviceNickname = c.Str("Nickname"));
			On("A", "IsPasswordCorrect", c => c.Str("Password") == c.U.Password);
			On("A", "SavePin", c => c.U.Pin = c.Str("NewPin"));
			On("A", "GetUserAgreements", c => c.U.Agreements);
			On("A", "RegisterUser", c =>
			{
				var type = Enum.Parse<EnrollType>(c.Str("EnrollType"));
				foreach (var a in c.U.Agreements.Where(a => type == EnrollType.Both || a.Type == type))
					a.Enrolled = a.Approved = true;
				return null;
			});
			On("A", "RegisterForPushNotifications", c =>
			{
				if (string.IsNullOrEmpty(c.Str("FirebaseToken")) || string.IsNullOrEmpty(c.Str("DeviceID")))
					return false;
				c.U.FirebaseTokens[c.Str("DeviceID")] = c.Str("FirebaseToken");
				return true;
			});
			On("A", "HasFirebaseToken", c => c.Str("DeviceID") != null && c.U.FirebaseTokens.ContainsKey(c.Str("DeviceID")));
			On("A", "DeletePushDevice", c => c.Str("DeviceID") != null && c.U.FirebaseTokens.Remove(c.Str("DeviceID")));
			// A user who has set up two-step verification gets "REGISTERED" (the app then shows it as done).
			On("A", "GetTwoStepVerificationKey", c => c.U.TwoStepKey != null ? "REGISTERED" : c.S.Codes["2sv"] = Base32(RandomNumberGenerator.GetBytes(10)));
			On("A", "CheckOTPWithKey", c =>
			{
				string key = c.Str("KeyString");
				if (key == null || (c.S.Codes.GetValueOrDefault("2sv") != key && c.U.TwoStepKey != key) || !CheckTotp(key, c.Str("EnteredCode")))
					return false;
				c.U.TwoStepKey = key;
				return true;
			});
			On("A", "NeedChangePassword", c => PasswordStatus(c.U, true, null));
			On("A", "ChangePassword", ChangePassword);
			On("A", "ResetPassword", c =>
			{
				var u = St.FindUser(c.Str("Username"));
				if (u == null || !string.Equals(u.Email, c.Str("Email")?.Trim(), StringComparison.OrdinalIgnoreCase))
					return new ResetPasswordResponse { Success = false, Message = "The user ID and e-mail address do not match our records." };
				u.Password = "Tmp" + Code() + "!";
				u.PasswordChanged = DateTime.Today.AddDays(-365);
				u.Locked = false;
				u.Failures = 0;
				u.Notify(St, c.Str("CustomSubject") ?? "Password reset", "Your temporary password is " + u.Password);
				return new ResetPasswordResponse { Success = true, Message = "A temporary password has been sent to " + u.Email + "." };
			}, Anon);
			On("A", "NeedChangeUserID", c => c.U.NeedChangeUserID);
			On("A", "ChangeUserID", c =>
			{
				string id = c.Str("UserID")?.Trim();
				if (string.IsNullOrEmpty(id) || id.Length < 6 || !id.All(char.IsLetterOrDigit))
					return "The user ID must be at least 6 letters or digits.";
				if (St.FindUser(id) != null)
					return "That user ID is already taken.";
				c.U.UserName = id;
				c.U.NeedChangeUserID = false;
				return "success";
			});
			On("A", "GetUsers", c => c.U.SubUsers.Select(St.FindUser).Where(u => u != null)
				.Select(u => new DeviceBankingUser { UserName = u.UserName, FullName = u.FullName, Locked = u.Locked }).ToList());
			On("A", "LockUser", c => SetLock(c.Str("UserName"), true), Anon);
			On("A", "UnlockUser", c => SetLock(c.Str("UserName"), false), Anon);
			On("A", "GetImgPassword", c => c.S.ImagePassword = Guid.NewGuid());
		}

		object InitLogOn(Call c)
		{
			var u = St.FindUser(c.Str("UserName"));
			var s = new Session
			{
				Id = Guid.NewGuid().ToString("N"),
				User = u,
				UserName = c.Str("UserName"),
				DeviceId = c.Str("DeviceId") ?? "",
				LastUse = DateTime.Now
			};
			s.Codes["cookie"] = c.Str("Cookie") ?? "";
			St.Sessions[s.Id] = s;
			var sd = u == null ? new SessionData { DeviceBankingEnabled = true } : Copy(u.Features);
			sd.SessionID = s.Id;
			if (sd.Timeout == 0)
				sd.Timeout = 120000;
			sd.LockedOut = u?.Locked ?? false;
			sd.DeviceInvalid = u != null && s.DeviceId != "" && !u.Devices.Contains(s.DeviceId);
			sd.DeviceNickname = u?.DeviceNickname;
			sd.TwoStepVerificationSetup = u?.TwoStepKey != null;
			sd.NextProcessingDate = NextBusinessDay(DateTime.Today);
			return sd;
		}

		/// <summary>
		/// One round of the login challenge: password (or PIN), a security question, a picture. The
		/// inputs come back with their answers; a wrong answer gets the same challenge again with the
		/// server's message, and the third wrong answer in a row locks the user.
		/// </summary>
		object MultiKeyChallenge(Call c)
		{
			var s = c.S;
			var u = s.User;
			var inputs = c.Get<List<MultiKeyInput>>("Inputs") ?? new List<MultiKeyInput>();
			if (u != null && u.Locked)
				return Fail(s, "Your account is locked after too many failed login attempts. Please contact your bank.");
			if (s.LoggedIn)
				return ScreenChallenge(s, inputs);
			// a session's first call only asks: answers the app still holds from an earlier session are not graded
			if (s.Codes.TryAdd("asked", "yes"))
				inputs.Clear();
			bool pinAllowed = u?.Pin != null && u.Devices.Contains(s.DeviceId);
			if (!s.PasswordDone)
			{
				var password = inputs.FirstOrDefault(i => i.Name == "Password");
				var pin = inputs.FirstOrDefault(i => i.Name == "Pin");
				if (string.IsNullOrEmpty(password?.Answer) && string.IsNullOrEmpty(pin?.Answer))
				{
					var ask = new List<MultiKeyInput> { Input("Password", MultiKeyAnswerType.MaskedResponse, "Password") };
					// The PIN comes last: the app then shows its PIN pad (or fingerprint) and the
					// password stays the fallback.
					if (pinAllowed)
						ask.Add(Input("Pin", MultiKeyAnswerType.NoAnswer, "Enter your PIN"));
					return ask;
				}
				bool byPin = !string.IsNullOrEmpty(pin?.Answer);
				bool ok = u != null && (byPin ? pinAllowed && pin.Answer == u.Pin : password.Answer == u.Password);
				if (!ok)
					return WrongAnswer(s, "The user ID or password is incorrect.", inputs, byPin ? "Pin" : "Password");
				s.PasswordDone = true;
				u.Failures = 0;
			}
			bool trusted = s.Codes["cookie"] != "" && s.Codes["cookie"] == u.MultiKeyCookie;
			if (u.Challenges.Count > 0 && !trusted && !s.Codes.ContainsKey("challenged"))
			{
				var answer = inputs.FirstOrDefault(i => i.Name == "Challenge");
				if (!s.Codes.TryGetValue("challenge", out var index))
					s.Codes["challenge"] = index = Random.Shared.Next(u.Challenges.Count).ToString();
				var q = u.Challenges[int.Parse(index)];
				if (string.IsNullOrEmpty(answer?.Answer))
					return new List<MultiKeyInput> { Input("Challenge", MultiKeyAnswerType.Response, q.Question) };
				if (!string.Equals(answer.Answer.Trim(), q.Answer, StringComparison.OrdinalIgnoreCase))
					return WrongAnswer(s, "The answer to your security question is incorrect.", inputs, "Challenge");
				s.Codes["challenged"] = "yes";
				u.Failures = 0;
			}
			if (u.Picture > 0 && !trusted && !s.Codes.ContainsKey("pictured"))
			{
				// six pictures told apart by their size, the user's among them, in an order kept for the session
				if (!s.Codes.TryGetValue("pictures", out var order))
					s.Codes["pictures"] = order = string.Join(",", new[] { 8, 12, 16, 20, 24, 28 }.Where(p => p != u.Picture).Take(5).Append(u.Picture).OrderBy(_ => Random.Shared.Next()));
				var sides = order.Split(',').Select(int.Parse).ToList();
				var answer = inputs.FirstOrDefault(i => i.Name == "Picture")?.Answer;
				if (string.IsNullOrEmpty(answer))
					return new List<MultiKeyInput>
					{
						Input("PictureText", MultiKeyAnswerType.NoCall, "Choose your picture."),
						new MultiKeyInput { Name = "Picture", QuestionType = MultiKeyQuestionType.Image, AnswerType = MultiKeyAnswerType.MultipleChoice, Required = true, Questions = sides.Select(p => Files.Png(p, p)).ToList() }
					};
				if (!int.TryParse(answer, out var chosen) || chosen < 0 || chosen >= sides.Count || sides[chosen] != u.Picture)
					return WrongAnswer(s, "That is not your picture.", inputs, "Picture");
				s.Codes["pictured"] = "yes";
				u.Failures = 0;
			}
			s.LoggedIn = true;
			return new List<MultiKeyInput>();
		}

		/// <summary>The answer to a screen's question: right opens the screen for the session, wrong gets a message (NoAnswer: the challenge screen reads that as message-only).</summary>
		List<MultiKeyInput> ScreenChallenge(Session s, List<MultiKeyInput> inputs)
		{
			if (!s.Codes.Remove("screen", out var screen))
				return new List<MultiKeyInput>();
			var guard = s.User.ScreenChallenges.First(g => (int)Enum.Parse<Screen>(g.Key) == int.Parse(screen)).Value;
			var answer = inputs.FirstOrDefault(i => i.Name == (guard.Name ?? "ScreenChallenge"))?.Answer;
			// a "Two-Step Verification" item takes the authenticator's code for the key set up in settings
			bool twoStep = guard.Name == "Two-Step Verification";
			if (twoStep ? s.User.TwoStepKey == null || !CheckTotp(s.User.TwoStepKey, answer) : !string.Equals(answer?.Trim(), guard.Answer, StringComparison.OrdinalIgnoreCase))
				return new List<MultiKeyInput> { Input("Message", MultiKeyAnswerType.NoAnswer, twoStep ? "The code is incorrect." : "The answer to your security question is incorrect.") };
			s.Codes["passed" + screen] = "yes";
			return new List<MultiKeyInput>();
		}

		static MultiKeyInput Input(string name, MultiKeyAnswerType answer, string question)
		{
			return new MultiKeyInput { Name = name, QuestionType = MultiKeyQuestionType.Text, AnswerType = answer, Required = true, Questions = new List<string> { question } };
		}

		/// <summary>The same inputs back with the message as the wrong one's validation error, to answer again; the third wrong answer in a row locks the user and ends the session.</summary>
		List<MultiKeyInput> WrongAnswer(Session s, string message, List<MultiKeyInput> inputs, string wrong)
		{
			if (s.User != null && ++s.User.Failures >= MaxFailures)
			{
				s.User.Locked = true;
				return Fail(s, "Too many failed login attempts. Your account is locked. Please contact your bank.");
			}
			foreach (var input in inputs)
				input.ValidationError = input.Name == wrong ? message : null;
			return inputs;
		}

		List<MultiKeyInput> Fail(Session s, string message)
		{
			St.Sessions.Remove(s.Id);
			return new List<MultiKeyInput> { Input("Message", MultiKeyAnswerType.NoCall, message) };
		}

		bool SetLock(string name, bool locked)
		{
			var u = St.FindUser(name);
			if (u == null)
				return false;
			u.Locked = locked;
			u.Failures = 0;
			return true;
		}

		ChangePasswordResponse PasswordStatus(UserData u, bool success, string message)
		{
			double days = 90 - (DateTime.Today - u.PasswordChanged).TotalDays;
			return new ChangePasswordResponse
			{
				Success = success,
				Message = message,
				MinimumPasswordLength = "8",
				NeedChangePassword = days <= 0,
				AskForCurrentPassword = true,
				DaysToPasswordExpiration = days,
				RequireLetters = true,
				RequireNumbers = true,
				RequireSymbols = false
			};
		}

		object ChangePassword(Call c)
		{
			string old = c.Str("OldPassword"), pw = c.Str("NewPassword") ?? "";
			if (old != c.U.Password)
				return PasswordStatus(c.U, false, "The current password is incorrect.");
			if (pw.Length < 8 || !pw.Any(char.IsLetter) || !pw.Any(char.IsDigit))
				return PasswordStatus(c.U, false, "The new password must be at least 8 characters with letters and numbers.");
			if (pw == old)
				return PasswordStatus(c.U, false, "The new password must differ from the current one.");
			c.U.Password = pw;
			c.U.PasswordChanged = DateTime.Today;
			return PasswordStatus(c.U, true, "Your password has been changed.");
		}

		static DateTime NextBusinessDay(DateTime d)
		{
			do
				d = d.AddDays(1);
			while (d.DayOfWeek == DayOfWeek.Saturday || d.DayOfWeek == DayOfWeek.Sunday);
			return d;
		}

		static string Base32(byte[] bytes)
		{
			const string abc = "ABCDEFGHIJKLMNOPQRSTUVWXYZ234567";
			var sb = new System.Text.StringBuilder();
			for (int bit = 0; bit < bytes.Length * 8; bit += 5)
			{
				int v = 0;
				for (int k = 0; k < 5; k++)
					v = (v << 1) | (bit + k < bytes.Length * 8 ? (bytes[(bit + k) / 8] >> (7 - (bit + k) % 8)) & 1 : 0);
				sb.Append(abc[v]);
			}
			return sb.ToString();
		}

		/// <summary>RFC 6238 time-based code (SHA-1, 30 s, 6 digits), one step of clock drift allowed.</summary>
		public static string Totp(string key, long step)
		{
			const string abc = "ABCDEFGHIJKLMNOPQRSTUVWXYZ234567";
			var bytes = new List<byte>();
			int buffer = 0, bits = 0;
			foreach (char ch in key.ToUpperInvariant().TrimEnd('='))
			{
				buffer = (buffer << 5) | abc.IndexOf(ch);
				bits += 5;
				if (bits >= 8)
				{
					bytes.Add((byte)(buffer >> (bits - 8)));
					bits -= 8;
				}
			}
			var counter = BitConverter.GetBytes(step);
			if (BitConverter.IsLittleEndian)
				Array.Reverse(counter);
			var hash = new HMACSHA1(bytes.ToArray()).ComputeHash(counter);
			int o = hash[^1] & 0xF;
			int code = ((hash[o] & 0x7F) << 24 | hash[o + 1] << 16 | hash[o + 2] << 8 | hash[o + 3]) % 1000000;
			return code.ToString("D6");
		}

		static bool CheckTotp(string key, string entered)
		{
			long step = DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 30;
			return entered != null && Enumerable.Range(-1, 3).Any(d => Totp(key, step + d) == entered.Trim());
		}
	}
}
