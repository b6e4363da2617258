// Stand-in for Android device APIs (Mono.Android: Android.Hardware camera, fingerprint and biometric prompt,
// Android.Security.Keystore, Android.Icu.Text, Android.Media, Android.Locations). The device's answers (a picture,
// a fingerprint) come from the host that plays the user.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Java.Util.Concurrent;

namespace Android.Hardware
{
	public class Camera : Java.Lang.Object
	{
		Parameters parameters = new Parameters();
		IPreviewCallback previewCallback;

		/// <summary>The camera's supported sizes and modes; the host describes its camera here.</summary>
		public static Func<Parameters> DeviceParameters;
		/// <summary>Takes the picture: the JPEG the host's camera produced.</summary>
		public static Func<byte[]> Shoot;

		Camera() { }
		public static Camera Open() => new Camera { parameters = DeviceParameters?.Invoke() ?? new Parameters() };

		public ISurfaceHolder PreviewDisplay { get; private set; }
		public bool IsPreviewing { get; private set; }
		public bool IsReleased { get; private set; }

		public Parameters GetParameters() => parameters;
		public void SetParameters(Parameters p) { parameters = p; }
		public void SetPreviewDisplay(ISurfaceHolder holder) { PreviewDisplay = holder; }
		public void SetPreviewCallback(IPreviewCallback cb) { previewCallback = cb; }
		public void StartPreview() { IsPreviewing = true; }
		public void StopPreview() { IsPreviewing = false; }
		public void Release() { IsReleased = true; IsPreviewing = false; }
		public void AutoFocus(IAutoFocusCallback cb) => cb?.OnAutoFocus(true, this);

		public void TakePicture(IShutterCallback shutter, IPictureCallback raw, IPictureCallback jpeg)
		{
			if (Shoot == null)
				throw new Java.Lang.RuntimeException("takePicture failed");
			var data = Shoot();
			IsPreviewing = false;
			shutter?.OnShutter();
			raw?.OnPictureTaken(null, this);
			jpeg?.OnPictureTaken(data, this);
		}

		public interface IAutoFocusCallback : IJavaObject { void OnAutoFocus(bool success, Camera camera); }
		public interface IPictureCallback : IJavaObject { void OnPictureTaken(byte[] data, Camera camera); }
		public interface IShutterCallback : IJavaObject { void OnShutter(); }
		public interface IPreviewCallback : IJavaObject { void OnPreviewFrame(byte[] data, Camera camera); }

		public class Size : Java.Lang.Object
		{
			public Size(int width, int height) { Width = width; Height = height; }
			public int Width { get; }
			public int Height { get; }
		}

		public class Parameters : Java.Lang.Object
		{
			public const string FlashModeTorch = "torch";
			public string FlashMode { get; set; }
			public string FocusMode { get; set; }
			public string SceneMode { get; set; }
			public int Zoom { get; set; }
			public int MaxZoom { get; set; }
			public bool IsZoomSupported => MaxZoom > 0;
			public IList<string> SupportedFocusModes { get; set; } = new List<string>();
			public IList<string> SupportedSceneModes { get; set; } = new List<string>();
			public IList<Size> SupportedPictureSizes { get; set; } = new List<Size>();
			public IList<Size> SupportedPreviewSizes { get; set; } = new List<Size>();
			public Size PictureSize { get; private set; }
			public Size PreviewSize { get; private set; }
			public void SetPictureSize(int width, int height) { PictureSize = new Size(width, height); }
			public void SetPreviewSize(int width, int height) { PreviewSize = new Size(width, height); }
		}
	}
}

namespace Android.Hardware.Camera2
{
	internal static class Camera2Namespace { }
}

namespace Android.Hardware.Display
{
	internal static class DisplayNamespace { }
}

namespace Android.Hardware.Fingerprints
{
	public class FingerprintManager : Java.Lang.Object
	{
		public class CryptoObject : Java.Lang.Object
		{
			public CryptoObject(Javax.Crypto.Cipher cipher) { Cipher = cipher; }
			public Javax.Crypto.Cipher Cipher { get; }
		}
	}
}

namespace Android.Hardware.Biometrics
{
	public class BiometricPrompt : Java.Lang.Object
	{
		/// <summary>The prompt waiting for the user's finger; the host answers it.</summary>
		public static BiometricPrompt Showing { get; private set; }

		BiometricPrompt(string title, string negativeText, IDialogInterfaceOnClickListener negative) { Title = title; NegativeButtonText = negativeText; negativeListener = negative; }
		readonly IDialogInterfaceOnClickListener negativeListener;
		AuthenticationCallback callback;
		CancellationSignal cancel;

		public string Title { get; }
		public string NegativeButtonText { get; }

		public void Authenticate(CancellationSignal cancel, IExecutor executor, AuthenticationCallback callback)
		{
			this.cancel = cancel;
			this.callback = callback;
			Showing = this;
		}

		/// <summary>The user's finger: a match or not. A match ends the prompt.</summary>
		public void Answer(bool match)
		{
			if (callback == null || cancel?.IsCanceled == true)
				return;
			if (match)
			{
				Showing = null;
				callback.OnAuthenticationSucceeded(new AuthenticationResult());
			}
			else
				callback.OnAuthenticationFailed();
		}

		/// <summary>The user pressed the negative button.</summary>
		public void PressNegative()
		{
			Showing = null;
			negativeListener?.OnClick(null, -2);
		}

		public abstract class AuthenticationCallback : Java.Lang.Object
		{
			public virtual void OnAuthenticationFailed() { }
			public virtual void OnAuthenticationSucceeded(AuthenticationResult result) { }
		}

		public class AuthenticationResult : Java.Lang.Object { }

		public class Builder : Java.Lang.Object
		{
			string title, negativeText;
			IDialogInterfaceOnClickListener negative;
			public Builder(Context context) { }
			public bool ConfirmationRequired { get; private set; } = true;
			public Builder SetTitle(string title) { this.title = title; return this; }
			public Builder SetConfirmationRequired(bool requireConfirmation) { ConfirmationRequired = requireConfirmation; return this; }
			public Builder SetNegativeButton(string text, IExecutor executor, IDialogInterfaceOnClickListener listener) { negativeText = text; negative = listener; return this; }
			public BiometricPrompt Build() => new BiometricPrompt(title, negativeText, negative);
		}
	}
}

namespace Android.Security.Keystore
{
	[Flags]
	public enum KeyStorePurpose { Encrypt = 1, Decrypt = 2 }

	public abstract class KeyProperties : Java.Lang.Object
	{
		public const string BlockModeCbc = "CBC";
		public const string EncryptionPaddingPkcs7 = "PKCS7Padding";
	}

	public class KeyPermanentlyInvalidatedException : Java.Security.InvalidKeyException { }

	public sealed class KeyGenParameterSpec : Java.Lang.Object, Java.Security.Spec.IAlgorithmParameterSpec
	{
		KeyGenParameterSpec() { }
		public string KeystoreAlias { get; private set; }
		public KeyStorePurpose Purposes { get; private set; }
		public string[] BlockModes { get; private set; }
		public string[] EncryptionPaddings { get; private set; }
		public bool IsUserAuthenticationRequired { get; private set; }

		public sealed class Builder : Java.Lang.Object
		{
			readonly KeyGenParameterSpec spec = new KeyGenParameterSpec();
			public Builder(string keystoreAlias, KeyStorePurpose purposes) { spec.KeystoreAlias = keystoreAlias; spec.Purposes = purposes; }
			public Builder SetBlockModes(params string[] blockModes) { spec.BlockModes = blockModes; return this; }
			public Builder SetEncryptionPaddings(params string[] paddings) { spec.EncryptionPaddings = paddings; return this; }
			public Builder SetUserAuthenticationRequired(bool required) { spec.IsUserAuthenticationRequired = required; return this; }
			public KeyGenParameterSpec Build() => spec;
		}
	}
}

namespace Android.Icu.Text
{
	public abstract class Transliterator : Java.Lang.Object { }

	public sealed class ListFormatter : Java.Lang.Object { }
}

namespace Android.Media
{
	public abstract class Image : Java.Lang.Object { }
}

namespace Android.Media.Effect
{
	internal static class EffectNamespace { }
}

namespace Android.Media.Projection
{
	internal static class ProjectionNamespace { }
}

namespace Android.Locations
{
	internal static class LocationsNamespace { }
}
