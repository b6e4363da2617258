/*
 * Runs a fullscreen landscape camera screen on the older android.hardware.Camera API and hands
 * back one JPEG through static properties. Opening follows the surface lifecycle. OnResume
 * registers the activity as the surface callback. SurfaceCreated opens the camera and binds it to
 * the surface. SurfaceChanged then sets picture size, preview size, focus, scene, zoom and torch,
 * and starts the preview. A capture goes from TakePictureClick, sometimes through OnAutoFocus, to
 * OnPictureTaken, which stores the bytes and finishes with Ok. Setup and capture failures set
 * ErrorCode and finish with Canceled through StopPreviewAndExit, which releases the camera before
 * finishing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content.PM;
using Android.Views;
using Android.OS;
using Android.Hardware;
using Android.Graphics;
using Android.Content;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.View;
using AndroidX.AppCompat.Widget;

using System.Diagnostics;
using DataAccess;
using DeviceBanking.DTO;
using Camera = Android.Hardware.Camera;

namespace AndroidMobileBanking
{
    /// <summary>
    /// Keyboard and keyboard-hidden changes are handled by the activity itself rather than
    /// restarting it, so attaching or showing a keyboard does not tear down an open camera.
    /// </summary>
    [Activity(ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden)]
    public class CameraActivity : AndroidX.AppCompat.App.AppCompatActivity, Android.Hardware.Camera.IPictureCallback, ISurfaceHolderCallback, Camera.IAutoFocusCallback
    {
        /// <summary>
        /// Open camera handle, or null while released; StopPreview nulls it and OpenCamera fills it
        /// again.
        /// </summary>
        Camera camera;
        SurfaceView sv;
        ISurfaceHolder holder;
        /// <summary>
        /// Set once SurfaceChanged has started the preview; it gates the Back and shutter keys and
        /// tap-to-focus.
        /// </summary>
        bool _previewing = false;
        /// <summary>
        /// Width divided by height of the picture size chosen in SetPictureSize, for example 1600 x
        /// 1200 gives 1.3333…; GetNearestPreviewSize prefers preview sizes with this same ratio.
        /// </summary>
        decimal ratio;
        /// <summary>
        /// Set by a tap on the preview in AutoFocus; once set, TakePictureClick shoots at once
        /// instead of running a focus pass first.
        /// </summary>
        bool preFocused = false;
        /// <summary>
        /// Set while a focus-then-shoot or a shot is under way, so a second capture request is ignored.
        /// </summary>
        bool _capturing = false;

        #region Camera Data
        /// <summary>
        /// Filled from the camera parameters by SetZoomLevels; ZoomIn and ZoomOut keep ZoomLevel
        /// within 0..MaxZoomLevel, and Zoom does nothing while ZoomSupported is false.
        /// </summary>
        bool ZoomSupported = false;
        int ZoomLevel = 0;
        int MaxZoomLevel = 0;
        #endregion

        /// <summary>
        /// Bytes delivered to OnPictureTaken, held in a static property so they stay readable after
        /// this activity has finished.
        /// </summary>
        public static byte[] JpegData { get; set; }

        public static ImageSide CheckSide { get; set; }

        /// <summary>
        /// Set before the failure exits, so a Canceled result can be told apart from Back, which
        /// exits without setting it.
        /// </summary>
        public static CameraErrorCode ErrorCode { get; set; }

        /// <summary>
        /// When true, OnCreate hides the edge text view.
        /// </summary>
        public static bool IsPicturePay { get; set; }

        public enum CameraErrorCode
        {
            None = 0,
            CameraNotFound = 1,
            ErrorCreatingPreview = 2,
            ErrorTakingPicture = 3
        }

        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);
                // RequestWindowFeature must come before SetContentView, as Android requires, so
                // the no-title and fullscreen settings are applied first.
                RequestWindowFeature(WindowFeatures.NoTitle);
                Window.SetFlags(WindowManagerFlags.Fullscreen, WindowManagerFlags.Fullscreen);
                RequestedOrientation = ScreenOrientation.Landscape;

                SetContentView(Resource.Layout.CameraFaceSmall);
                Button btnTakepicture = FindViewById<Button>(Resource.Id.btnTakepicture);
                btnTakepicture.Click += TakePictureClick;
                // This local lookup only wires the tap-to-focus handler; the sv field itself is
                // assigned in OnResume.
                SurfaceView sv = FindViewById<SurfaceView>(Resource.Id.mySurfaceView);
                sv.Click += AutoFocus;

                if (IsPicturePay)
                {
                    TextView edgeTextView = FindViewById<TextView>(Resource.Id.edgeTextView);
                    edgeTextView.Visibility = ViewStates.Invisible;
                }
            }
            catch (Exception ex)
            {
                LogError(ex);
                throw;
            }
        }

        protected override void OnResume()
        {
            try
            {
                base.OnResume();
                // Cleared so that a capture cut short by a pause does not block the shutter after
                // the user returns.
                _capturing = false;
                sv = FindViewById<SurfaceView>(Resource.Id.mySurfaceView);
                holder = sv.Holder;
                holder.SetType(SurfaceType.PushBuffers);
                holder.SetSizeFromLayout();
                // Registering the callback leads to SurfaceCreated, which opens the camera, and
                // then SurfaceChanged, which configures it and starts the preview once the surface
                // is ready.
                holder.AddCallback(this);
            }
            catch (Exception ex)
            {
                LogError(ex);
                Finish();
            }
        }

        protected override void OnPause()
        {
            try
            {
                // The callback is removed before release, so no further surface events reach this
                // activity while the camera is being released.
                holder.RemoveCallback(this);

                if (sv != null)
                {
                    sv.DestroyDrawingCache();
                    sv.Dispose();
                }

                // Releases the camera during the pause; OnResume re-registers the callback so the
                // camera is opened again.
                StopPreview();
                base.OnPause();
            }
            catch (Exception ex)
            {
                LogError(ex);
                Finish();
            }
        }

        public override bool OnKeyDown(Android.Views.Keycode keyCode, Android.Views.KeyEvent e)
        {
            bool ret = false;
            if (keyCode == Keycode.Back && _previewing == true)
            {
                StopPreviewAndExit(Result.Canceled);
                ret = true;
            }
            else if ((keyCode == Keycode.Camera || keyCode == Keycode.DpadCenter) && _previewing == true)
            {
                TakePictureClick(this, new EventArgs());
                ret = true;
            }
            else if (keyCode == Keycode.VolumeDown)
            {
                ZoomIn();
                ret = true;
            }
            else if (keyCode == Keycode.VolumeUp)
            {
                ZoomOut();
                ret = true;
            }
            else
            {
                return base.OnKeyDown(keyCode, e);
            }
            return ret;
        }

        void ZoomOut()
        {
            // Stops at 0, and ZoomIn stops at MaxZoomLevel, which stays 0 when zoom is
            // unsupported, so neither key changes anything then.
            if (ZoomLevel > 0)
            {
                ZoomLevel--;
                Zoom();
            }
        }

        void ZoomIn()
        {
            if (ZoomLevel < MaxZoomLevel)
            {
                ZoomLevel++;
                Zoom();
            }
        }

        /// <summary>
        /// Writes ZoomLevel through a get, modify, set of the parameters; errors are only logged,
        /// so a zoom key never closes the screen.
        /// </summary>
        void Zoom()
        {
            try
            {
                if (ZoomSupported)
                {
                    Camera.Parameters cameraParms = camera.GetParameters();
                    cameraParms.Zoom = ZoomLevel;
                    camera.SetParameters(cameraParms);
                }
            }
            catch (Exception ex)
            {
                TransactionManager.LogException(ex);
            }
        }

        /// <summary>
        /// Tap handler: runs a focus pass with no callback, so no picture follows, and marks
        /// preFocused; it acts only while previewing in "auto" focus mode.
        /// </summary>
        void AutoFocus(object sender, EventArgs e)
        {
            if (camera == null) OpenCamera();

            if (_previewing && camera.GetParameters().FocusMode == "auto")
            {
                camera.AutoFocus(null);
                preFocused = true;
            }
        }

        void TakePictureClick(object sender, EventArgs e)
        {
            try
            {
                // Ignores repeat presses until the current capture ends; only OnResume clears the
                // flag.
                if (_capturing) return;
                if (camera == null) OpenCamera();
                _capturing = true;

                // Without an earlier tap, "auto" mode focuses first with this activity as callback
                // and OnAutoFocus takes the picture; other modes shoot at once.
                if (!preFocused)
                {
                    if (_previewing && camera.GetParameters().FocusMode == "auto")
                    {
                        camera.AutoFocus(this);
                    }
                    else
                    {
                        camera.TakePicture(null, null, this);
                    }
                }
                else
                {
                    camera.TakePicture(null, null, this);
                }
            }
            catch (Exception ex)
            {
                LogError(ex);
                ErrorCode = CameraErrorCode.ErrorTakingPicture;
                StopPreviewAndExit(Result.Canceled);
            }
        }

        /// <summary>
        /// Takes the picture whether or not focusing succeeded; the focus result is only logged.
        /// </summary>
        public void OnAutoFocus(bool focused, Camera cam)
        {
            try
            {
                TransactionManager.LogInfo("OnAutoFocus: Focus = " + focused.ToString());
                cam.TakePicture(null, null, this);
            }
            catch (Exception ex)
            {
                LogError(ex);
                ErrorCode = CameraErrorCode.ErrorTakingPicture;
                StopPreviewAndExit(Result.Canceled);
            }
        }

        public void SurfaceChanged(ISurfaceHolder holder, Android.Graphics.Format format, int width, int height)
        {
            try
            {
                if (camera != null)
                {
                    // The preview is stopped before new parameters are applied, because settings
                    // such as preview size cannot change while it runs.
                    if (_previewing) camera.StopPreview();

                    Camera.Parameters parms = camera.GetParameters();

                    // SetPictureSize must run before SetPreviewSize, because it sets ratio, which
                    // GetNearestPreviewSize compares against.
                    SetPictureSize(parms);
                    SetPreviewSize(parms, width, height);
                    SetFocusMode(parms);
                    SetSceneMode(parms);
                    SetZoomLevels(parms);
                    SetTorch(parms);
                    // All settings are applied in one SetParameters call before the preview
                    // starts.
                    camera.SetParameters(parms);

                    TransactionManager.LogInfo("Camera paramters set, starting preview...");
                    camera.StartPreview();
                    _previewing = true;
                }
            }
            catch (Exception ex)
            {
                LogError(ex);
                ErrorCode = CameraErrorCode.ErrorCreatingPreview;
                StopPreviewAndExit(Result.Canceled);
            }
        }

        public void SurfaceCreated(ISurfaceHolder holder)
        {
            try
            {
                OpenCamera();
                camera.SetPreviewDisplay(holder);
            }
            catch (Exception ex)
            {
                LogError(ex);
                ErrorCode = CameraErrorCode.ErrorCreatingPreview;
                StopPreviewAndExit(Result.Canceled);
            }
        }

        void OpenCamera()
        {
            // Camera.Open() with no argument opens the first back-facing camera and returns null
            // when the device has none.
            camera = Camera.Open();
            if (camera == null)
            {
                TransactionManager.LogError("Camera Not Found - camera == null in OpenCamera");
                ErrorCode = CameraErrorCode.CameraNotFound;
                StopPreviewAndExit(Result.Canceled);
            }
        }

        public void SurfaceDestroyed(ISurfaceHolder holder)
        {
            try
            {
                // Releases the camera when the surface goes away, since the preview has nothing to
                // draw on.
                StopPreview();
            }
            catch (Exception ex)
            {
                LogError(ex);
                Finish();
            }
        }

        public void OnPictureTaken(byte[] data, Camera camera)
        {
            try
            {
                JpegData = data;
                TransactionManager.LogInfo("Image size = " + data.Length.ToString());
                TransactionManager.LogInfo("GC prior to exiting Camera Activity");
                GC.Collect();
                StopPreviewAndExit(Result.Ok);
            }
            catch (Exception ex)
            {
                LogError(ex);
                throw;
            }
        }

        /// <summary>
        /// Records the device zoom range and the current level for the zoom keys; the log line is
        /// written even when zoom is unsupported and the values stay 0.
        /// </summary>
        void SetZoomLevels(Camera.Parameters parms)
        {
            if (parms != null)
            {
                if (parms.IsZoomSupported)
                {
                    ZoomSupported = true;
                    MaxZoomLevel = parms.MaxZoom;
                    ZoomLevel = parms.Zoom;
                }
            }
            TransactionManager.LogInfo(string.Format("Zoom supported = {0}; Current Level = {1}; Max Level = {2}.", ZoomSupported, ZoomLevel, MaxZoomLevel));
        }

        void SetSceneMode(Camera.Parameters parms)
        {
            if (parms != null && parms.SupportedSceneModes != null)
            {
                // Prefers "steadyphoto", then "auto"; if neither is offered, the device's scene
                // mode is left unchanged.
                if (parms.SupportedSceneModes.Contains("steadyphoto")) parms.SceneMode = "steadyphoto";
                else if (parms.SupportedSceneModes.Contains("auto")) parms.SceneMode = "auto";
                TransactionManager.LogInfo("Camera Scene Mode set: " + parms.SceneMode);
            }
        }

        void SetFocusMode(Camera.Parameters parms)
        {
            if (parms != null && parms.SupportedFocusModes != null)
            {
                // "auto" is preferred because it is the only mode in which the tap handler and
                // TakePictureClick run a focus pass; "macro" and "infinity" are fallbacks, and if
                // none is offered the current mode stays.
                if (parms.SupportedFocusModes.Contains("auto")) parms.FocusMode = "auto";
                else if (parms.SupportedFocusModes.Contains("macro")) parms.FocusMode = "macro";
                else if (parms.SupportedFocusModes.Contains("infinity")) parms.FocusMode = "infinity";

                TransactionManager.LogInfo("Camara Focus Mode set: " + parms.FocusMode);
            }
        }

        void SetPreviewSize(Camera.Parameters parms, int width, int height)
        {
            if (parms != null && parms.SupportedPreviewSizes != null)
            {
                Camera.Size previewSize = GetNearestPreviewSize(parms.SupportedPreviewSizes, width, height);
                parms.SetPreviewSize(previewSize.Width, previewSize.Height);
                TransactionManager.LogInfo("Best preview size found: " + previewSize.Width.ToString() + " x " + previewSize.Height.ToString());
            }
        }

        /// <summary>
        /// Picks the supported preview size closest to the surface by the sum of width and height
        /// differences, among sizes that fit inside it. Example: for a 1280 x 720 surface, 1920 x
        /// 1080 is skipped, 1280 x 720 scores 0 and beats 640 x 480 at 880.
        /// </summary>
        Camera.Size GetNearestPreviewSize(IList<Camera.Size> sizes, int width, int height)
        {
            decimal prevRatio;
            // If every size is larger than the surface, the first listed size is returned.
            Camera.Size best = sizes[0];
            Camera.Size bestMatch = null;
            int? diff = null;

            foreach (var s in sizes)
            {
                if (s.Width > width || s.Height > height) continue;

                int d = Math.Abs(width - s.Width) + Math.Abs(height - s.Height);

                if (diff == null || d < diff)
                {
                    diff = d;
                    best = s;
                    prevRatio = ((decimal)s.Width) / s.Height;
                    // bestMatch changes only when a new closest size is found, so it is the last
                    // such size whose ratio equals the picture ratio, and it is returned over best
                    // even when a closer size came later.
                    if (prevRatio == ratio) bestMatch = s;
                }
            }

            return bestMatch ?? best;
        }

        /// <summary>
        /// Chooses the supported width nearest 1600, stopping early on an exact 1600, then the
        /// height at that width nearest 3/4 of it. Example: widths 2048, 1280, 1920 give 2048 (off
        /// by 448), then 1280 (off by 320); 1920 ties at 320 and is not taken, so the target is
        /// 1280 x 960.
        /// </summary>
        void SetPictureSize(Camera.Parameters parms)
        {
            Camera.Size optimalsize = null;
            int closest = 0;

            foreach (var s in parms.SupportedPictureSizes)
            {
                if (s.Width == 1600)
                {
                    closest = 1600;
                    break;
                }
                else if (Math.Abs(closest - 1600) > Math.Abs(s.Width - 1600)) closest = s.Width;
            }

            int height = (int)(closest * .75);

            foreach (var s in parms.SupportedPictureSizes.Where(size => size.Width == closest))
            {
                if (optimalsize == null || Math.Abs(height - s.Height) < Math.Abs(height - optimalsize.Height)) optimalsize = s;
            }

            TransactionManager.LogInfo("Closest picture size found: " + optimalsize.Width.ToString() + " x " + optimalsize.Height.ToString());
            // Stores the chosen aspect ratio for the preview size search that follows.
            ratio = (decimal)optimalsize.Width / optimalsize.Height;
            parms.SetPictureSize(optimalsize.Width, optimalsize.Height);
        }

        void SetTorch(Camera.Parameters parms)
        {
            // Only on devices that report a flash is the flash mode set to torch, which keeps the
            // light on for the whole preview.
            if (PackageManager.HasSystemFeature(PackageManager.FeatureCameraFlash))
            {


                if (camera == null)
                {
                    OpenCamera();
                }

                parms.FlashMode = Camera.Parameters.FlashModeTorch;
            }
        }

        /// <summary>
        /// Stops the preview, clears any preview callback and releases the camera; nulling the
        /// field makes repeat calls do nothing and lets the shutter and tap handlers reopen it.
        /// </summary>
        public void StopPreview()
        {
            if (camera != null)
            {
                camera.StopPreview();
                camera.SetPreviewCallback(null);
                camera.Release();
                camera = null;
            }
        }

        public void StopPreviewAndExit(Android.App.Result res)
        {
            try
            {
                // The result is set before Finish so that it is delivered; if releasing throws,
                // the activity still finishes.
                SetResult(res);
                StopPreview();
                Finish();
            }
            catch (Exception ex)
            {
                LogError(ex);
                Finish();
            }
        }

        /// <summary>
        /// Logs the message and then the full exception.
        /// </summary>
        void LogError(Exception ex) { TransactionManager.LogError("Error in Camara: " + ex.Message); TransactionManager.LogException(ex); }
    }
}
