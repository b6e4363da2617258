// Stand-in for the Java class library bindings of Mono.Android (Java.Lang, Java.IO, Java.Util, Java.Security, Javax.Crypto and
// the namespaces the code only imports). Only the members the app uses; values hand on to the .NET types where one fits.
using System;
using System.Threading.Tasks;

namespace Android.Runtime
{
	public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2 }

	[AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
	public sealed class GeneratedEnumAttribute : Attribute { }

	public interface IJavaObject : IDisposable { IntPtr Handle { get; } }
}

namespace Java.Interop
{
	public interface IJavaPeerable { }
}

namespace Java.Lang
{
	/// <summary>Base of every bound Java type. Primitive values and arrays are wrapped so they can travel as Objects.</summary>
	public class Object : Android.Runtime.IJavaObject, Java.Interop.IJavaPeerable
	{
		public Object() { }
		public Object(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) { Handle = handle; }
		public IntPtr Handle { get; }
		public virtual void Dispose() { }

		public override string ToString() => this is Boxed b ? Convert.ToString(b.Value) : base.ToString();

		public static implicit operator Object(int value) => new Boxed(value);
		public static implicit operator Object(long value) => new Boxed(value);
		public static implicit operator Object(bool value) => new Boxed(value);
		public static implicit operator Object(double value) => new Boxed(value);
		public static implicit operator Object(string value) => value == null ? null : new Boxed(value);
		public static implicit operator Object(Object[] value) => value == null ? null : new Boxed(value);
		public static explicit operator int(Object value) => Convert.ToInt32(((Boxed)value).Value);
		public static explicit operator long(Object value) => Convert.ToInt64(((Boxed)value).Value);
		public static explicit operator bool(Object value) => Convert.ToBoolean(((Boxed)value).Value);
		public static explicit operator string(Object value) => value?.ToString();

		/// <summary>Wraps a .NET value as an Object (an Object stays itself).</summary>
		public static Object Wrap(object value) => value == null ? null : value as Object ?? new Boxed(value);

		/// <summary>The .NET value an Object wraps (the value itself for plain Objects).</summary>
		public static object Unwrap(Object value) => value is Boxed b ? b.Value : value;

		sealed class Boxed : Object
		{
			public readonly object Value;
			public Boxed(object value) { Value = value; }
			public override bool Equals(object obj) => obj is Boxed b && Equals(Value, b.Value);
			public override int GetHashCode() => Value?.GetHashCode() ?? 0;
		}
	}

	public class Throwable : System.Exception
	{
		public Throwable() { }
		public Throwable(string message) : base(message) { }
		public Throwable(string message, System.Exception cause) : base(message, cause) { }
	}

	public class RuntimeException : Throwable
	{
		public RuntimeException() { }
		public RuntimeException(string message) : base(message) { }
		public RuntimeException(Throwable cause) : base(cause?.Message, cause) { }
		public RuntimeException(string message, Throwable cause) : base(message, cause) { }
	}
}

namespace Java.IO
{
	public class IOException : Java.Lang.Throwable
	{
		public IOException() { }
		public IOException(string message) : base(message) { }
	}

	/// <summary>A path on the device, handed on to System.IO.</summary>
	public class File : Java.Lang.Object
	{
		public File(string path) { AbsolutePath = System.IO.Path.GetFullPath(path); }
		public File(File parent, string child) : this(System.IO.Path.Combine(parent.AbsolutePath, child)) { }
		public string AbsolutePath { get; }
		public string Path => AbsolutePath;
		public bool Exists() => System.IO.File.Exists(AbsolutePath) || System.IO.Directory.Exists(AbsolutePath);
		public bool Mkdirs()
		{
			if (Exists())
				return false;
			System.IO.Directory.CreateDirectory(AbsolutePath);
			return true;
		}
		public override string ToString() => AbsolutePath;
	}

	public abstract class OutputStream : Java.Lang.Object
	{
		protected abstract System.IO.Stream Stream { get; }
		public virtual void Write(byte[] buffer) => Stream.Write(buffer, 0, buffer.Length);
		public Task WriteAsync(byte[] buffer) => Stream.WriteAsync(buffer, 0, buffer.Length);
		public virtual void Flush() => Stream.Flush();
		public virtual void Close() => Stream.Dispose();
		public override void Dispose() => Close();
	}

	public class FileOutputStream : OutputStream
	{
		readonly System.IO.FileStream stream;
		public FileOutputStream(string path) { stream = new System.IO.FileStream(path, System.IO.FileMode.Create, System.IO.FileAccess.Write); }
		public FileOutputStream(File file) : this(file.AbsolutePath) { }
		protected override System.IO.Stream Stream => stream;
	}
}

namespace Java.Util.Regex
{
	public sealed class Pattern : Java.Lang.Object
	{
		readonly System.Text.RegularExpressions.Regex whole;
		Pattern(string pattern) { whole = new System.Text.RegularExpressions.Regex("^(?:" + pattern + ")$"); }
		public static Pattern Compile(string pattern) => new Pattern(pattern);
		public Matcher Matcher(string input) => new Matcher(whole, input ?? "");
	}

	public sealed class Matcher : Java.Lang.Object
	{
		readonly System.Text.RegularExpressions.Regex whole;
		readonly string input;
		internal Matcher(System.Text.RegularExpressions.Regex whole, string input) { this.whole = whole; this.input = input; }
		/// <summary>True when the whole input matches.</summary>
		public bool Matches() => whole.IsMatch(input);
	}
}

namespace Java.Util
{
	internal static class JavaUtilNamespace { }
}

namespace Java.Text
{
	internal static class JavaTextNamespace { }
}

namespace Java.Net
{
	internal static class JavaNetNamespace { }
}

namespace Java.Nio
{
	internal static class JavaNioNamespace { }
}

namespace Java.Security.Spec
{
	public interface IAlgorithmParameterSpec : Android.Runtime.IJavaObject { }
}

namespace Java.Security
{
	public class GeneralSecurityException : Java.Lang.Throwable
	{
		public GeneralSecurityException() { }
		public GeneralSecurityException(string message) : base(message) { }
	}
	public class InvalidKeyException : GeneralSecurityException { public InvalidKeyException() { } public InvalidKeyException(string message) : base(message) { } }
	public class InvalidAlgorithmParameterException : GeneralSecurityException { }
	public class KeyStoreException : GeneralSecurityException { public KeyStoreException(string message) : base(message) { } }
	public class NoSuchAlgorithmException : GeneralSecurityException { public NoSuchAlgorithmException(string message) : base(message) { } }
	public class NoSuchProviderException : GeneralSecurityException { public NoSuchProviderException(string message) : base(message) { } }
	public class UnrecoverableKeyException : GeneralSecurityException { }

	public interface IKey : Android.Runtime.IJavaObject
	{
		string Algorithm { get; }
	}

	/// <summary>The device key store: named keys kept in memory for the process.</summary>
	public class KeyStore : Java.Lang.Object
	{
		public interface ILoadStoreParameter : Android.Runtime.IJavaObject { }

		internal static readonly System.Collections.Generic.Dictionary<string, IKey> AndroidKeys = new System.Collections.Generic.Dictionary<string, IKey>();
		readonly string type;
		bool loaded;

		KeyStore(string type) { this.type = type; }

		public static KeyStore GetInstance(string type)
		{
			if (type != "AndroidKeyStore")
				throw new KeyStoreException(type + " not found");
			return new KeyStore(type);
		}

		public void Load(ILoadStoreParameter param) { loaded = true; }

		public IKey GetKey(string alias, char[] password)
		{
			if (!loaded)
				throw new KeyStoreException("Uninitialized keystore");
			lock (AndroidKeys)
				return AndroidKeys.TryGetValue(alias, out var key) ? key : null;
		}
	}
}

namespace Java.Security.Cert
{
	public class CertificateException : Java.Security.GeneralSecurityException { }
}

namespace Javax.Crypto
{
	public interface ISecretKey : Java.Security.IKey { }

	public enum CipherMode { EncryptMode = 1, DecryptMode = 2 }

	public class NoSuchPaddingException : Java.Security.GeneralSecurityException { public NoSuchPaddingException(string message) : base(message) { } }

	internal sealed class SecretKey : Java.Lang.Object, ISecretKey
	{
		public SecretKey(string algorithm, byte[] encoded, Android.Security.Keystore.KeyGenParameterSpec spec) { Algorithm = algorithm; Encoded = encoded; Spec = spec; }
		public string Algorithm { get; }
		public byte[] Encoded { get; }
		public Android.Security.Keystore.KeyGenParameterSpec Spec { get; }
	}

	public class KeyGenerator : Java.Lang.Object
	{
		readonly string algorithm;
		Android.Security.Keystore.KeyGenParameterSpec spec;

		KeyGenerator(string algorithm) { this.algorithm = algorithm; }

		public static KeyGenerator GetInstance(string algorithm, string provider)
		{
			if (provider != "AndroidKeyStore")
				throw new Java.Security.NoSuchProviderException(provider);
			if (algorithm != "AES")
				throw new Java.Security.NoSuchAlgorithmException(algorithm);
			return new KeyGenerator(algorithm);
		}

		public void Init(Java.Security.Spec.IAlgorithmParameterSpec spec) { this.spec = (Android.Security.Keystore.KeyGenParameterSpec)spec; }

		public ISecretKey GenerateKey()
		{
			var key = new SecretKey(algorithm, System.Security.Cryptography.RandomNumberGenerator.GetBytes(32), spec);
			if (spec != null)
				lock (Java.Security.KeyStore.AndroidKeys)
					Java.Security.KeyStore.AndroidKeys[spec.KeystoreAlias] = key;
			return key;
		}
	}

	public class Cipher : Java.Lang.Object
	{
		Cipher(string transformation) { Transformation = transformation; }
		public string Transformation { get; }
		public CipherMode Mode { get; private set; }
		public Java.Security.IKey Key { get; private set; }

		public static Cipher GetInstance(string transformation)
		{
			var parts = transformation.Split('/');
			if (parts[0] != "AES")
				throw new Java.Security.NoSuchAlgorithmException(transformation);
			if (parts.Length > 2 && parts[2] != "PKCS7Padding" && parts[2] != "PKCS5Padding" && parts[2] != "NoPadding")
				throw new NoSuchPaddingException(parts[2]);
			return new Cipher(transformation);
		}

		public void Init(CipherMode mode, Java.Security.IKey key)
		{
			if (key == null)
				throw new Java.Security.InvalidKeyException("no key");
			Mode = mode;
			Key = key;
		}
	}
}

namespace Javax.Net.Ssl
{
	internal static class JavaxNetSslNamespace { }
}
