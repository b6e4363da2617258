// Stand-in for third-party bindings the app and DataAccess use: Firebase Messaging and Google Play services
// (Xamarin.Firebase/GooglePlayServices bindings), the barteksc PDF viewer binding, Xam.Plugin.Media, MAUI Essentials'
// Android-only Platform and FilePicker, and the namespaces the code only imports (Google Material, MimeTypes).
// What the phone's user or services supply (a photo, a picked file) comes from the host through the static hooks.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Android.Gms.Tasks
{
	public interface IOnCompleteListener : IJavaObject
	{
		void OnComplete(Task task);
	}

	public abstract class Task : Java.Lang.Object
	{
		public abstract bool IsComplete { get; }
		public abstract bool IsSuccessful { get; }
		public abstract Java.Lang.Object Result { get; }
		public abstract System.Exception Exception { get; }
		public abstract Task AddOnCompleteListener(IOnCompleteListener listener);
	}

	/// <summary>A task that completes once, with a result or an exception.</summary>
	public sealed class TaskCompletionSource : Java.Lang.Object
	{
		readonly CompletedTask task = new CompletedTask();
		public Task Task => task;
		public void SetResult(Java.Lang.Object result) => task.Complete(result, null);
		public void SetException(System.Exception error) => task.Complete(null, error);

		sealed class CompletedTask : Task
		{
			readonly List<IOnCompleteListener> listeners = new List<IOnCompleteListener>();
			Java.Lang.Object result;
			System.Exception error;
			bool complete;

			public override bool IsComplete => complete;
			public override bool IsSuccessful => complete && error == null;
			public override System.Exception Exception => error;
			public override Java.Lang.Object Result => !complete ? throw new Java.Lang.IllegalStateException("Task is not yet complete")
				: error != null ? throw new Java.Lang.RuntimeException(error.Message) : result;

			public void Complete(Java.Lang.Object result, System.Exception error)
			{
				IOnCompleteListener[] toCall;
				lock (listeners)
				{
					if (complete)
						throw new Java.Lang.IllegalStateException("Task is already complete");
					this.result = result;
					this.error = error;
					complete = true;
					toCall = listeners.ToArray();
					listeners.Clear();
				}
				foreach (var l in toCall)
					l.OnComplete(this);
			}

			public override Task AddOnCompleteListener(IOnCompleteListener listener)
			{
				lock (listeners)
				{
					if (!complete)
					{
						listeners.Add(listener);
						return this;
					}
				}
				listener.OnComplete(this);
				return this;
			}
		}
	}
}

namespace Android.Gms.Common
{
	public sealed class ConnectionResult : Java.Lang.Object
	{
		public const int Success = 0;
		public const int ServiceMissing = 1;
	}

	public class GoogleApiAvailabilityLight : Java.Lang.Object
	{
		/// <summary>Whether the device has Google Play services; the host sets it.</summary>
		public static bool ServicesInstalled;

		/// <summary>
		/// Only two codes come back, success or SERVICE_MISSING, picked by the host's
		/// ServicesInstalled flag; Google Play services can also report others, such as an update
		/// being required or the services being disabled.
		/// </summary>
		public int IsGooglePlayServicesAvailable(Context context) => ServicesInstalled ? ConnectionResult.Success : ConnectionResult.ServiceMissing;
		public bool IsUserResolvableError(int errorCode) => errorCode == ConnectionResult.ServiceMissing;
		public string GetErrorString(int errorCode) => errorCode == ConnectionResult.Success ? "SUCCESS" : errorCode == ConnectionResult.ServiceMissing ? "SERVICE_MISSING" : "UNKNOWN_ERROR_CODE(" + errorCode + ")";
	}

	public class GoogleApiAvailability : GoogleApiAvailabilityLight
	{
		public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();
	}
}

namespace Firebase.Messaging
{
	/// <summary>Receives the messaging events: a renewed token, a message.</summary>
	public abstract class FirebaseMessagingService : Android.App.Service
	{
		public virtual void OnNewToken(string token) { }
		public virtual void OnMessageReceived(RemoteMessage message) { }
		public override Android.OS.IBinder OnBind(Android.Content.Intent intent) => null;
	}

	public sealed class RemoteMessage : Java.Lang.Object
	{
		public RemoteMessage(IDictionary<string, string> data) { Data = data; }
		public IDictionary<string, string> Data { get; }
	}

	public class FirebaseMessaging : Java.Lang.Object
	{
		string token;
		public static FirebaseMessaging Instance { get; } = new FirebaseMessaging();

		/// <summary>The device's registration token, made on first use.</summary>
		public Android.Gms.Tasks.Task GetToken()
		{
			var source = new Android.Gms.Tasks.TaskCompletionSource();
			string made = null;
			lock (this)
				if (token == null)
					token = made = NewToken();
			// The token is made here, and OnNewToken has already run on the caller's thread,
			// before the task is returned complete; Firebase gets the token in the background and
			// completes the task later.
			if (made != null)
				HandOn(made);
			source.SetResult(token);
			return source.Task;
		}

		/// <summary>Firebase renews the device's token (the host decides when) and tells the app.</summary>
		public void RenewToken()
		{
			string made;
			lock (this)
				token = made = NewToken();
			HandOn(made);
		}

		static string NewToken() => Convert.ToBase64String(System.Security.Cryptography.RandomNumberGenerator.GetBytes(24)).TrimEnd('=').Replace('+', '-').Replace('/', '_');

		/// <summary>A new token goes to the app's messaging services (OnNewToken), as Firebase hands it on.</summary>
		static void HandOn(string token)
		{
			// Each non-abstract FirebaseMessagingService subclass in the loaded assemblies is
			// built with Activator and called directly, instead of Android starting the declared
			// service as it does for Firebase.
			var services = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException) { return new Type[0]; } })
				.Where(t => !t.IsAbstract && typeof(FirebaseMessagingService).IsAssignableFrom(t)).ToList();
			foreach (var t in services)
				((FirebaseMessagingService)Activator.CreateInstance(t)).OnNewToken(token);
		}
	}
}

namespace Com.Github.Barteksc.Pdfviewer
{
	/// <summary>A PDF view; it holds the document it was given.</summary>
	public class PDFView : Android.Widget.RelativeLayout
	{
		public PDFView(Context context, Android.Util.IAttributeSet set) : base(context, set) { }

		public byte[] Document { get; private set; }
		public bool AnnotationRendering { get; private set; }

		public Configurator FromBytes(byte[] bytes) => new Configurator(this, bytes);

		public class Configurator : Java.Lang.Object
		{
			readonly PDFView view;
			readonly byte[] bytes;
			bool annotations;
			internal Configurator(PDFView view, byte[] bytes) { this.view = view; this.bytes = bytes; }
			public Configurator EnableAnnotationRendering(bool annotationRendering) { annotations = annotationRendering; return this; }
			/// <summary>
			/// Load only records the bytes and the annotation flag on the view; nothing is parsed
			/// or drawn, while the library's Load renders the document.
			/// </summary>
			public void Load()
			{
				view.Document = bytes;
				view.AnnotationRendering = annotations;
			}
		}
	}
}

namespace Plugin.Media.Abstractions
{
	public enum CameraDevice { Rear, Front }

	public enum PhotoSize { Small, Medium, Large, Full, Custom, MaxWidthHeight }

	public class StoreMediaOptions
	{
		public string Directory { get; set; }
		public string Name { get; set; }
	}

	public class StoreCameraMediaOptions : StoreMediaOptions
	{
		public CameraDevice DefaultCamera { get; set; }
		public PhotoSize PhotoSize { get; set; }
	}

	public class MediaFile : IDisposable
	{
		readonly Func<Stream> streamGetter;
		public MediaFile(string path, Func<Stream> streamGetter) { Path = path; this.streamGetter = streamGetter; }
		public string Path { get; }
		public Stream GetStream() => streamGetter();
		/// <summary>
		/// Dispose does nothing, so GetStream still works afterwards; the plugin's MediaFile throws
		/// ObjectDisposedException then.
		/// </summary>
		public void Dispose() { }
	}

	public interface IMedia
	{
		Task<bool> Initialize();
		bool IsCameraAvailable { get; }
		bool IsTakePhotoSupported { get; }
		Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options, CancellationToken token = default);
	}
}

namespace Plugin.Media
{
	using Plugin.Media.Abstractions;

	public static class CrossMedia
	{
		public static IMedia Current { get; } = new DeviceMedia();

		/// <summary>Takes a photo: the path of the image file the host's camera produced, or null when the user cancels.</summary>
		public static Func<StoreCameraMediaOptions, string> Camera;

		sealed class DeviceMedia : IMedia
		{
			public Task<bool> Initialize() => System.Threading.Tasks.Task.FromResult(true);
			public bool IsCameraAvailable => Camera != null;
			public bool IsTakePhotoSupported => Camera != null;

			public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options, CancellationToken token = default)
			{
				if (Camera == null)
					throw new NotSupportedException("No camera available");
				var path = Camera(options);
				return System.Threading.Tasks.Task.FromResult(path == null ? null : new MediaFile(path, () => File.OpenRead(path)));
			}
		}
	}
}

namespace Microsoft.Maui.ApplicationModel
{
	public static class Platform
	{
		public static Android.App.Activity CurrentActivity { get; private set; }

		public static void Init(Android.App.Activity activity, Bundle bundle) { CurrentActivity = activity; }

		/// <summary>
		/// The body is empty, so permission results are dropped; MAUI's Platform hands them on to
		/// complete pending permission requests.
		/// </summary>
		public static void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults) { }
	}
}

namespace Microsoft.Maui.Storage
{
	public class PickOptions
	{
		public string PickerTitle { get; set; }
	}

	public class FileBase
	{
		public FileBase(string fullPath) { FullPath = fullPath; FileName = System.IO.Path.GetFileName(fullPath); }
		public string FullPath { get; }
		public string FileName { get; }
		public Task<Stream> OpenReadAsync() => System.Threading.Tasks.Task.FromResult<Stream>(File.OpenRead(FullPath));
	}

	public class FileResult : FileBase
	{
		public FileResult(string fullPath) : base(fullPath) { }
	}

	public static class FilePicker
	{
		/// <summary>The user's pick: the path of the chosen file, or null when the user cancels.</summary>
		public static Func<PickOptions, string> Picker;

		public static Task<FileResult> PickAsync(PickOptions options = null)
		{
			var path = Picker?.Invoke(options);
			return System.Threading.Tasks.Task.FromResult(path == null ? null : new FileResult(path));
		}
	}
}

namespace Google.Android.Material.Snackbar
{
	internal static class SnackbarNamespace { }
}

namespace Google.Android.Material.TextField
{
	internal static class TextFieldNamespace { }
}

namespace Google.Android.Material.TextField.Filled
{
	internal static class FilledNamespace { }
}

namespace MimeTypes
{
	internal static class MimeTypesNamespace { }
}
