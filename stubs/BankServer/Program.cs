// Stands in for the bank's services: the replacement server's host. It listens on 127.0.0.1 only
// (HTTPS, the self-signed certificate kept beside it), port from the first argument, and sends each
// request to the Optimus, settings, JSON or bill-pay part. Usage: BankServer [port] [seed.json]
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BankServer
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : 5443;
			// amounts in messages and detail rows are dollars, whatever the machine's locale
			System.Globalization.CultureInfo.DefaultThreadCurrentCulture = System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("en-US");
			var bank = new Bank(State.Load(args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "seed.json")));
			var app = BankHost.Build(port, bank);
			Console.WriteLine("Bank server listening on https://127.0.0.1:" + port + "/");
			app.Run();
		}
	}

	public static class BankHost
	{
		public static string CertificateFile => Path.Combine(AppContext.BaseDirectory, "bankserver.pfx");

		/// <summary>Builds the server; the caller starts it (Run or StartAsync).</summary>
		public static WebApplication Build(int port, Bank bank)
		{
			var builder = WebApplication.CreateSlimBuilder();
			builder.Logging.SetMinimumLevel(LogLevel.Warning);
			var cert = X509CertificateLoader.LoadPkcs12FromFile(CertificateFile, null);
			builder.WebHost.ConfigureKestrel(k => k.Listen(IPAddress.Loopback, port, l => l.UseHttps(cert)));
			var app = builder.Build();
			app.Run(bank.Handle);
			return app;
		}
	}

	/// <summary>A failure answered with {"Error","Detail"} and a non-2xx status, as the client reads it.</summary>
	public class BankException : Exception
	{
		public int Status;

		public BankException(string message, int status = 400) : base(message)
		{
			Status = status;
		}
	}

	/// <summary>What a JSON handler gets: the request keys, its session and the state.</summary>
	public class Call
	{
		public JObject Req;
		public Session S;
		public State St;
		public string BaseUrl;

		public UserData U => S?.User;

		public JToken this[string key]
		{
			get
			{
				var t = Req?.GetValue(key, StringComparison.OrdinalIgnoreCase);
				return t == null || t.Type == JTokenType.Null ? null : t;
			}
		}

		public string Str(string key) => this[key]?.ToString();
		public long Long(string key) => this[key]?.Value<long>() ?? 0;
		public int Int(string key) => this[key]?.Value<int>() ?? 0;
		public T Get<T>(string key) => this[key] == null ? default(T) : this[key].ToObject<T>();
	}

	public partial class Bank
	{
		const int Anon = 0, Pending = 1, In = 2;
		public readonly State St;
		readonly Dictionary<string, (int Level, Func<Call, object> Fn)> handlers = new Dictionary<string, (int, Func<Call, object>)>();
		static readonly JsonSerializerSettings jsonOut = new JsonSerializerSettings { DateFormatHandling = DateFormatHandling.MicrosoftDateFormat };

		public Bank(State state)
		{
			St = state;
			RegisterAccess();
			RegisterAccounts();
			RegisterServices();
			RegisterProfile();
		}

		public IEnumerable<string> Methods => handlers.Keys;

		void On(string service, string method, Func<Call, object> fn, int level = In)
		{
			handlers[service + "/" + method] = (level, fn);
		}

		public async Task Handle(HttpContext ctx)
		{
			string path = ctx.Request.Path.Value ?? "";
			if (path == "/sso/alliedbillpay/photo")
			{
				await PhotoPay(ctx);
				return;
			}
			string body = await new StreamReader(ctx.Request.Body, Encoding.UTF8).ReadToEndAsync();
			string baseUrl = "https://" + ctx.Request.Host + "/";
			int status = 200;
			string reply, type = "text/xml; charset=utf-8";
			var m = Regex.Match(path, @"^/(AccessWCF|CoreWCF|DepositWCF|ImageProcessing)\.svc/(\w+)$");
			lock (St)
			{
				if (m.Success)
				{
					type = "application/json; charset=utf-8";
					(status, reply) = Json(m.Groups[1].Value, m.Groups[2].Value, body, baseUrl);
				}
				else if (path.EndsWith("/PfmService.svc"))
					reply = Pfm(body, baseUrl);
				else if (path.EndsWith("/MobileService.asmx"))
				{
					(status, reply, var token) = BillPaySoap(body, ctx.Request.Cookies["BillPaySession"]);
					if (token != Guid.Empty)
						ctx.Response.Cookies.Append("BillPaySession", token.ToString(), new CookieOptions { Path = "/billpay/", Secure = true, HttpOnly = true });
				}
				else if (path.EndsWith(".svc"))
					reply = Optimus(body, baseUrl);
				else
					(status, type, reply) = Page(path, ctx.Request.Query);
			}
			ctx.Response.StatusCode = status;
			ctx.Response.ContentType = type;
			await ctx.Response.WriteAsync(reply);
		}

		(int, string) Json(string service, string method, string body, string baseUrl)
		{
			string key = service.Substring(0, 1) + "/" + method;
			try
			{
				if (!handlers.TryGetValue(key, out var h))
					throw new BankException("Unknown method " + method, 404);
				var call = new Call { Req = string.IsNullOrWhiteSpace(body) ? null : JToken.Parse(body) as JObject, St = St, BaseUrl = baseUrl };
				if (h.Level > Anon)
					call.S = CheckSession(call.Str("SessionId"), h.Level);
				var result = h.Fn(call);
				return (200, JsonConvert.SerializeObject(new Dictionary<string, object> { { method + "Result", result } }, jsonOut));
			}
			catch (Exception ex)
			{
				var be = ex as BankException;
				if (be == null)
					Console.WriteLine("[bank] " + method + ": " + ex);
				return (be?.Status ?? 500, JsonConvert.SerializeObject(new { Error = ex.Message, Detail = method }));
			}
		}

		Session CheckSession(string id, int level)
		{
			if (id == null || !St.Sessions.TryGetValue(id, out var s))
				throw new BankException("Your session is not valid. Please log in again.", 401);
			// as long as the app's session: the timeout and its 30-second countdown (Continue keeps it)
			if (DateTime.Now - s.LastUse > TimeSpan.FromMinutes(St.TimeoutMinutes).Add(TimeSpan.FromSeconds(30)))
			{
				St.Sessions.Remove(id);
				throw new BankException("Your session has expired. Please log in again.", 401);
			}
			if (level == In && !s.LoggedIn)
				throw new BankException("Please log in first.", 401);
			s.LastUse = DateTime.Now;
			return s;
		}

		/// <summary>Plain GET pages: the SSO landing pages and statement links the server hands out.</summary>
		(int, string, string) Page(string path, IQueryCollection query)
		{
			var st = Regex.Match(path, @"^/statements/(\w+)/(\d+)/([\w-]+)\.pdf$");
			if (st.Success && St.Sessions.TryGetValue(st.Groups[1].Value, out var s) && s.User.Statements.TryGetValue(int.Parse(st.Groups[2].Value), out var list)
				&& list.Any(x => x.ID == st.Groups[3].Value))
				return (200, "application/pdf", Encoding.ASCII.GetString(Convert.FromBase64String(StatementPdf(s.User, int.Parse(st.Groups[2].Value), st.Groups[3].Value))));
			if (path == "/sso/alliedbillpay" && St.FindUser(query["user"]) is UserData u)
				return (200, "text/html", "<html><body><h1>alliedbillpay</h1><p>" + WebUtility.HtmlEncode(u.UserName) + "</p>"
					+ (u.PhotoPayments.TryGetValue(query["confirmation"].ToString(), out long size) ? "<p>Photo payment " + query["confirmation"] + " received: " + size + " bytes</p>" : "")
					+ "<form method=\"post\" enctype=\"multipart/form-data\" action=\"/sso/alliedbillpay/photo?user=" + WebUtility.UrlEncode(u.UserName)
					+ "\"><input type=\"file\" name=\"photo\" accept=\"image/*\"></form></body></html>");
			if (path.StartsWith("/sso/"))
				return (200, "text/html", "<html><body><h1>" + WebUtility.HtmlEncode(path.Substring(5)) + "</h1><p>" + WebUtility.HtmlEncode(query["user"]) + "</p></body></html>");
			return (404, "text/plain", "Not found");
		}

		/// <summary>The bill-pay site's photo payment: keeps the uploaded image's size under a confirmation number for the user, then returns to the page that shows it.</summary>
		async Task PhotoPay(HttpContext ctx)
		{
			var form = await ctx.Request.ReadFormAsync();
			string user = ctx.Request.Query["user"], confirmation = Code();
			long size = form.Files.Sum(f => f.Length);
			lock (St)
				St.FindUser(user).PhotoPayments[confirmation] = size;
			Console.WriteLine("[bank] photo payment from " + user + ": " + size + " bytes, confirmation " + confirmation);
			ctx.Response.Redirect("/sso/alliedbillpay?user=" + WebUtility.UrlEncode(user) + "&confirmation=" + confirmation);
		}

		public static string Mask(string number)
		{
			return string.IsNullOrEmpty(number) ? "" : "x" + number.Substring(Math.Max(0, number.Length - 4));
		}

		public static T Copy<T>(T value)
		{
			return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(value));
		}

		static string Code()
		{
			return Random.Shared.Next(100000, 1000000).ToString();
		}

		static bool ValidEmail(string email)
		{
			return email != null && Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
		}
	}
}
