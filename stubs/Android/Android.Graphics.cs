// Stand-in for Android graphics, text, util and web view APIs (Mono.Android: Android.Graphics(.Drawables, .Shapes),
// Android.Text(.Style), Android.Util, Android.Webkit). Nothing is drawn: bitmaps keep their encoded bytes and size,
// web views record what they load and send a page's file input to its form address.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.Graphics
{
	/// <summary>
	/// Colour values are packed ARGB ints as in Android, while bitmaps, drawables, spans and the
	/// web view keep what they are handed instead of drawing it.
	/// </summary>
	public struct Color
	{
		readonly int argb;
		public Color(int argb) { this.argb = argb; }
		public Color(int r, int g, int b) : this(unchecked((int)0xFF000000) | (r & 255) << 16 | (g & 255) << 8 | (b & 255)) { }
		public Color(int r, int g, int b, int a) : this((a & 255) << 24 | (r & 255) << 16 | (g & 255) << 8 | (b & 255)) { }

		public byte A => (byte)(argb >> 24);
		public byte R => (byte)(argb >> 16);
		public byte G => (byte)(argb >> 8);
		public byte B => (byte)argb;
		public int ToArgb() => argb;

		public static implicit operator int(Color color) => color.argb;
		public static bool operator ==(Color a, Color b) => a.argb == b.argb;
		public static bool operator !=(Color a, Color b) => a.argb != b.argb;
		public override bool Equals(object obj) => obj is Color c && c.argb == argb;
		public override int GetHashCode() => argb;
		public override string ToString() => "#" + ((uint)argb).ToString("X8");

		public static Color Black => new Color(unchecked((int)0xFF000000));
		public static Color DarkGray => new Color(unchecked((int)0xFF444444));
		public static Color Gray => new Color(unchecked((int)0xFF888888));
		public static Color LightGray => new Color(unchecked((int)0xFFCCCCCC));
		public static Color Red => new Color(unchecked((int)0xFFFF0000));
		public static Color Transparent => new Color(0);
		public static Color White => new Color(unchecked((int)0xFFFFFFFF));

		static readonly Dictionary<string, Color> names = new Dictionary<string, Color>(StringComparer.OrdinalIgnoreCase)
		{
			["black"] = Black, ["darkgray"] = DarkGray, ["gray"] = Gray, ["lightgray"] = LightGray, ["red"] = Red, ["white"] = White, ["transparent"] = Transparent,
			["green"] = new Color(unchecked((int)0xFF00FF00)), ["blue"] = new Color(unchecked((int)0xFF0000FF)), ["yellow"] = new Color(unchecked((int)0xFFFFFF00)),
			["cyan"] = new Color(unchecked((int)0xFF00FFFF)), ["magenta"] = new Color(unchecked((int)0xFFFF00FF)),
		};

		/// <summary>Parses #RRGGBB, #AARRGGBB or a color name, as android.graphics.Color.parseColor does.</summary>
		public static Color ParseColor(string colorString)
		{
			// Only the names listed above are known here; Android's parseColor also accepts names
			// such as grey, aqua, lime, navy, silver and teal, which throw in this stub.
			if (colorString != null && colorString.StartsWith("#") && (colorString.Length == 7 || colorString.Length == 9)
				&& uint.TryParse(colorString.Substring(1), System.Globalization.NumberStyles.HexNumber, null, out var value))
				return new Color(unchecked((int)(colorString.Length == 7 ? value | 0xFF000000 : value)));
			if (colorString != null && names.TryGetValue(colorString, out var named))
				return named;
			throw new ArgumentException("Unknown color");
		}
	}

	public enum Format { Unknown = 0, Rgba8888 = 1, Rgb565 = 4 }

	[Flags]
	public enum PaintFlags { UnderlineText = 8, StrikeThruText = 16 }

	public enum TypefaceStyle { Normal = 0, Bold = 1, Italic = 2 }

	public class Typeface : Java.Lang.Object
	{
		Typeface(TypefaceStyle style) { Style = style; }
		public TypefaceStyle Style { get; }
		public static Typeface Default { get; } = new Typeface(TypefaceStyle.Normal);
		public static Typeface DefaultBold { get; } = new Typeface(TypefaceStyle.Bold);
	}

	public class Paint : Java.Lang.Object
	{
		public Color Color { get; set; } = Color.Black;
		public float StrokeWidth { get; set; }
		public Style PaintStyle { get; private set; } = Style.Fill;
		public void SetStyle(Style style) { PaintStyle = style; }

		public sealed class Style : Java.Lang.Object
		{
			readonly string name;
			Style(string name) { this.name = name; }
			public override string ToString() => name;
			public static Style Fill { get; } = new Style("FILL");
			public static Style Stroke { get; } = new Style("STROKE");
		}
	}

	/// <summary>An image: the encoded bytes it came from and its size in pixels.</summary>
	public sealed class Bitmap : Java.Lang.Object
	{
		internal Bitmap(byte[] data, int width, int height) { Data = data; Width = width; Height = height; }
		public byte[] Data { get; }
		public int Width { get; }
		public int Height { get; }

		/// <summary>
		/// The scaled bitmap shares the source's encoded bytes and only reports the new size, where
		/// Android resamples the pixels into a new bitmap.
		/// </summary>
		public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter) => new Bitmap(src.Data, dstWidth, dstHeight);

		/// <summary>Writes the image to the stream (its encoded bytes; nothing is re-encoded).</summary>
		public bool Compress(CompressFormat format, int quality, System.IO.Stream stream)
		{
			// Format and quality are ignored and the original encoded bytes are written, so a PNG
			// source stays PNG even when JPEG is asked for; Android re-encodes in the given
			// format.
			stream.Write(Data, 0, Data.Length);
			return true;
		}

		public sealed class CompressFormat : Java.Lang.Object
		{
			readonly string name;
			CompressFormat(string name) { this.name = name; }
			public override string ToString() => name;
			public static CompressFormat Jpeg { get; } = new CompressFormat("JPEG");
			public static CompressFormat Png { get; } = new CompressFormat("PNG");
		}
	}

	public class BitmapFactory : Java.Lang.Object
	{
		/// <summary>Reads a PNG, JPEG or GIF image's size; null when the bytes are no such image.</summary>
		public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
		{
			// A null array or a bad offset or length gives null here, where Android throws
			// ArrayIndexOutOfBoundsException; fewer than 10 bytes also gives null, and only PNG,
			// GIF and JPEG are recognised, not WebP or BMP.
			if (data == null || offset < 0 || length < 10 || offset + length > data.Length)
				return null;
			var bytes = new byte[length];
			Array.Copy(data, offset, bytes, 0, length);
			if (length >= 24 && bytes[0] == 0x89 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G')
				return new Bitmap(bytes, BigEndian(bytes, 16), BigEndian(bytes, 20));
			if (bytes[0] == 'G' && bytes[1] == 'I' && bytes[2] == 'F')
				return new Bitmap(bytes, bytes[6] | bytes[7] << 8, bytes[8] | bytes[9] << 8);
			if (bytes[0] == 0xFF && bytes[1] == 0xD8)
			{
				int i = 2;
				while (i + 9 < length && bytes[i] == 0xFF)
				{
					int marker = bytes[i + 1];
					int size = bytes[i + 2] << 8 | bytes[i + 3];
					if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
						return new Bitmap(bytes, bytes[i + 7] << 8 | bytes[i + 8], bytes[i + 5] << 8 | bytes[i + 6]);
					i += 2 + size;
				}
			}
			return null;
		}

		static int BigEndian(byte[] b, int i) => b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3];
	}
}

namespace Android.Graphics.Drawables
{
	public abstract class Drawable : Java.Lang.Object
	{
		public interface ICallback : IJavaObject { }
	}

	/// <summary>A drawable from the app's resources, known by its id.</summary>
	public class ResourceDrawable : Drawable
	{
		public ResourceDrawable(int resourceId) { ResourceId = resourceId; }
		public int ResourceId { get; }
	}

	public class ColorDrawable : Drawable
	{
		public ColorDrawable(Color color) { Color = color; }
		public Color Color { get; set; }
	}

	public class BitmapDrawable : Drawable
	{
		public BitmapDrawable(Resources res, Bitmap bitmap) { Bitmap = bitmap; }
		public Bitmap Bitmap { get; }
	}

	public class GradientDrawable : Drawable
	{
		public int Color { get; private set; }
		public void SetColor(int argb) { Color = argb; }
	}

	public class ShapeDrawable : Drawable
	{
		public Paint Paint { get; } = new Paint();
		public Shapes.Shape Shape { get; set; }
	}
}

namespace Android.Graphics.Drawables.Shapes
{
	public abstract class Shape : Java.Lang.Object { }

	public class RectShape : Shape { }
}

namespace Android.Graphics.Pdf
{
	internal static class PdfNamespace { }
}

namespace Android.Text
{
	public enum InputTypes { Null = 0, ClassText = 1, ClassNumber = 2, ClassPhone = 3, TextVariationPassword = 128, NumberFlagDecimal = 8192 }

	[Flags]
	public enum SpanTypes { ExclusiveExclusive = 33 }

	public interface IInputFilter : IJavaObject { }

	public class InputFilterAllCaps : Java.Lang.Object, IInputFilter { }

	public class InputFilterLengthFilter : Java.Lang.Object, IInputFilter
	{
		public InputFilterLengthFilter(int max) { Max = max; }
		public int Max { get; }
	}

	public class TextChangedEventArgs : EventArgs
	{
		public TextChangedEventArgs(string text, int start, int before, int after) { Text = text; Start = start; BeforeCount = before; AfterCount = after; }
		public string Text { get; }
		public int Start { get; }
		public int BeforeCount { get; }
		public int AfterCount { get; }
	}

	public class AfterTextChangedEventArgs : EventArgs
	{
		public AfterTextChangedEventArgs(IEditable editable) { Editable = editable; }
		public IEditable Editable { get; }
	}

	public interface IEditable : IJavaObject { }

	public interface ISpannable : IJavaObject { }

	public class SpannableString : Java.Lang.Object, ISpannable
	{
		readonly string text;
		public readonly List<(Java.Lang.Object What, int Start, int End, SpanTypes Flags)> Spans = new List<(Java.Lang.Object, int, int, SpanTypes)>();
		public SpannableString(string source) { text = source ?? ""; }
		public int Length() => text.Length;
		public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags) { Spans.Add((what, start, end, flags)); }
		public override string ToString() => text;
	}

	public class TextUtils : Java.Lang.Object
	{
		public sealed class TruncateAt : Java.Lang.Object
		{
			readonly string name;
			TruncateAt(string name) { this.name = name; }
			public override string ToString() => name;
			public static TruncateAt End { get; } = new TruncateAt("END");
			public static TruncateAt Start { get; } = new TruncateAt("START");
		}
	}
}

namespace Android.Text.Style
{
	public abstract class CharacterStyle : Java.Lang.Object { }

	public class UnderlineSpan : CharacterStyle { }
}

namespace Android.Text.Method
{
	internal static class MethodNamespace { }
}

namespace Android.Util
{
	public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2 }

	public interface IAttributeSet : IJavaObject { }

	public class DisplayMetrics : Java.Lang.Object
	{
		public float Density { get; set; } = 1;
		public int HeightPixels { get; set; }
		public int WidthPixels { get; set; }
	}

	public sealed class Log : Java.Lang.Object
	{
		public static int Debug(string tag, string msg)
		{
			var line = "D/" + tag + ": " + msg;
			System.Diagnostics.Debug.WriteLine(line);
			return line.Length;
		}
	}

	public sealed class Patterns : Java.Lang.Object
	{
		public static Java.Util.Regex.Pattern EmailAddress { get; } = Java.Util.Regex.Pattern.Compile(
			"[a-zA-Z0-9\\+\\._\\%\\-\\+]{1,256}\\@[a-zA-Z0-9][a-zA-Z0-9\\-]{0,64}(\\.[a-zA-Z0-9][a-zA-Z0-9\\-]{0,25})+");
	}

	public class TypedValue : Java.Lang.Object
	{
		/// <summary>
		/// Sp is scaled by Density here, where Android uses the metrics' scaledDensity, so the
		/// user's font scale has no effect.
		/// </summary>
		public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics)
		{
			switch (unit)
			{
				case ComplexUnitType.Dip:
				case ComplexUnitType.Sp:
					return value * metrics.Density;
				default:
					return value;
			}
		}
	}
}

namespace Android.Webkit
{
	public interface IValueCallback : IJavaObject
	{
		void OnReceiveValue(Java.Lang.Object value);
	}

	public interface IWebResourceRequest : IJavaObject
	{
		Android.Net.Uri Url { get; }
	}

	public abstract class WebSettings : Java.Lang.Object
	{
		public bool AllowContentAccess { get; set; }
		public bool AllowFileAccess { get; set; }
		public bool AllowFileAccessFromFileURLs { get; set; }
		public bool AllowUniversalAccessFromFileURLs { get; set; }
		public bool BuiltInZoomControls { get; set; }
		public bool DomStorageEnabled { get; set; }
		public bool JavaScriptEnabled { get; set; }
	}

	public class WebViewClient : Java.Lang.Object
	{
		public virtual bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request) => false;
		public virtual void OnPageStarted(WebView view, string url, Android.Graphics.Bitmap favicon) { }
		public virtual void OnPageFinished(WebView view, string url) { }
	}

	public class WebChromeClient : Java.Lang.Object
	{
		public virtual bool OnShowFileChooser(WebView webView, IValueCallback filePathCallback, FileChooserParams fileChooserParams) => false;

		public abstract class FileChooserParams : Java.Lang.Object { }
	}

	/// <summary>A web view that records what it was asked to load (a URL, or HTML with its base URL).</summary>
	public class WebView : AbsoluteLayout
	{
		public WebView(Context context) : base(context) { }

		public WebSettings Settings { get; } = new Settings_();
		public WebViewClient WebViewClient { get; private set; }
		public WebChromeClient WebChromeClient { get; private set; }
		public string Url { get; private set; }
		public string LoadedData { get; private set; }
		public string LoadedMimeType { get; private set; }

		public void SetWebViewClient(WebViewClient client) { WebViewClient = client; }
		public void SetWebChromeClient(WebChromeClient client) { WebChromeClient = client; }
		public void LoadUrl(string url)
		{
			// Nothing is fetched or rendered: the URL is recorded and the client's start and
			// finish callbacks are posted to the main looper, and they never run when there is no
			// main looper; Android loads the page.
			Url = url;
			LoadedData = null;
			LoadedMimeType = null;
			PageLoaded(url);
		}

		public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl)
		{
			Url = baseUrl ?? "about:blank";
			LoadedData = data;
			LoadedMimeType = mimeType;
			PageLoaded(Url);
		}

		static readonly System.Net.Http.HttpClient http = new System.Net.Http.HttpClient();

		/// <summary>
		/// A finger on the file input of the loaded page: the chrome client chooses the files and answers the callback with
		/// their Uris; they go up to the page's form address and the page that comes back loads.
		/// </summary>
		public void PressFileInput()
		{
			// Android's WebView has no such method: this one blocks on a real HTTP GET of Url to
			// find the first form that holds a file input, and a page without one throws.
			var form = System.Text.RegularExpressions.Regex.Match(http.GetStringAsync(Url).Result,
				"<form[^>]*action=\"([^\"]*)\"[^>]*>.*?<input[^>]*type=\"file\"[^>]*name=\"([^\"]*)\"", System.Text.RegularExpressions.RegexOptions.Singleline);
			if (!form.Success)
				throw new ArgumentException("the page has no file input");
			var action = new System.Uri(new System.Uri(Url), System.Net.WebUtility.HtmlDecode(form.Groups[1].Value));
			WebChromeClient?.OnShowFileChooser(this, new FileCallback(files => Upload(action, form.Groups[2].Value, files)), null);
		}

		void Upload(System.Uri action, string field, Java.Lang.Object files)
		{
			var content = new System.Net.Http.MultipartFormDataContent();
			foreach (var uri in (Java.Lang.Object[])Java.Lang.Object.Unwrap(files))
			{
				var path = new System.Uri(uri.ToString()).LocalPath;
				content.Add(new System.Net.Http.ByteArrayContent(System.IO.File.ReadAllBytes(path)), field, System.IO.Path.GetFileName(path));
			}
			var reply = http.Send(new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, action) { Content = content });
			LoadUrl(reply.RequestMessage.RequestUri.AbsoluteUri);
		}

		sealed class FileCallback : Java.Lang.Object, IValueCallback
		{
			readonly Action<Java.Lang.Object> answer;
			public FileCallback(Action<Java.Lang.Object> answer) { this.answer = answer; }
			public void OnReceiveValue(Java.Lang.Object value) => answer(value);
		}

		/// <summary>The page loads on the UI thread after the call; the client hears when it starts and finishes.</summary>
		void PageLoaded(string url) => Android.OS.Looper.MainLooper?.Post(() =>
		{
			WebViewClient?.OnPageStarted(this, url, null);
			WebViewClient?.OnPageFinished(this, url);
		});

		sealed class Settings_ : WebSettings { }
	}
}
