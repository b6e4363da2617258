/*
 * Hosts the Camera2 capture fragment in a fullscreen landscape activity and turns its outcome into
 * an activity result. OnCreate adds the fragment only on a fresh start; when a saved bundle
 * exists, the fragment manager restores the fragment itself. The fragment is expected to call
 * CloseSuccess, which finishes with Ok. Back finishes with Canceled. JpegData and CheckSide are
 * static, so they can be read after the activity has closed.
 */
using System;

using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Hardware.Camera2;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.View;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.App;
using AndroidX.Fragment.App;

using Camera2Basic;
using DeviceBanking.DTO;

namespace AndroidMobileBanking
{
    [Activity(Label = "CameraActivity2", Theme = "@style/NoTitleNoActionBar")]
    public class CameraActivity2 : AndroidX.AppCompat.App.AppCompatActivity
    {
        public static byte[] JpegData { get; set; }

        public static ImageSide CheckSide { get; set; }

        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);
                RequestWindowFeature(WindowFeatures.NoTitle);
                Window.SetFlags(WindowManagerFlags.Fullscreen, WindowManagerFlags.Fullscreen);
                RequestedOrientation = ScreenOrientation.Landscape;

                SetContentView(Resource.Layout.Camera2Main);

                // Adding the fragment only when there is no saved state avoids stacking a second
                // copy on top of the one the fragment manager restores.
                if (null == bundle)
                {
                    SupportFragmentManager.BeginTransaction()
                    .Replace(Resource.Id.container, Camera2BasicFragment.NewInstance())
                    .Commit();
                }
            }
            catch (Exception ex)
            {
                LogError(ex);
                throw;
            }
        }

        /// <summary>
        /// Public so the hosted fragment can end the activity with an Ok result.
        /// </summary>
        public void CloseSuccess()
        {
            SetResult(Result.Ok);
            Finish();
        }

        public override bool OnKeyDown(Android.Views.Keycode keyCode, Android.Views.KeyEvent e)
        {
            // Back is consumed here and returns Canceled instead of reaching the default handler.
            if (keyCode == Keycode.Back)
            {
                SetResult(Result.Canceled);
                Finish();
            }
            else
            {
                return base.OnKeyDown(keyCode, e);
            }
            return true;
        }

        void LogError(Exception ex) { DataAccess.TransactionManager.LogError("Error in Camara: " + ex.Message); DataAccess.TransactionManager.LogException(ex); }
    }
}
