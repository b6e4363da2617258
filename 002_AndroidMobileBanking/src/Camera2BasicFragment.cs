/*
 * Shows a live camera preview and returns one JPEG to the hosting CameraActivity2. The camera is
 * opened when the preview surface is created, or on a tap if it is not open yet. It is released
 * when the picture arrives or the surface goes away. The camera and holder fields are shared by
 * these steps.
 */
using System;

using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidMobileBanking;
using Camera = Android.Hardware.Camera;

namespace Camera2Basic
{
    /// <summary>
    /// Camera screen hosted by CameraActivity2: a preview and a take-picture button. The picture
    /// goes out through CameraActivity2.JpegData, then CloseSuccess ends the activity with Ok.
    /// </summary>
    public class Camera2BasicFragment : AndroidX.Fragment.App.Fragment, ISurfaceHolderCallback, Camera.IPictureCallback
    {
        Camera camera;
        ISurfaceHolder holder;

        public static Camera2BasicFragment NewInstance()
        {
            return new Camera2BasicFragment();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.fragment_camera2_basic, container, false);

            // The camera is opened when the preview surface exists and released when it goes.
            SurfaceView surfaceView = view.FindViewById<SurfaceView>(Resource.Id.mySurfaceView);
            // The holder is kept in a field because OpenCamera needs it as the preview target. A
            // tap can open the camera after the surface callbacks have run.
            holder = surfaceView.Holder;
            holder.AddCallback(this);

            Button takePictureButton = view.FindViewById<Button>(Resource.Id.btnTakepicture);
            takePictureButton.Click += TakePictureClick;

            return view;
        }

        void TakePictureClick(object sender, EventArgs e)
        {
            try
            {
                // The camera is null if opening it failed in SurfaceCreated, or after it was
                // released. Opening it here lets a tap retry. Any exception from opening or
                // shooting is only logged, and the screen stays open.
                if (camera == null) OpenCamera();
                // The shutter and raw callbacks are null, so only the JPEG callback runs, which is
                // OnPictureTaken on this fragment.
                camera.TakePicture(null, null, this);
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
        }

        public void OnPictureTaken(byte[] data, Camera cam)
        {
            CameraActivity2.JpegData = data;
            // The camera is released before the activity closes, so the device camera is free
            // again.
            ReleaseCamera();
            ((CameraActivity2)Activity).CloseSuccess();
        }

        public void SurfaceCreated(ISurfaceHolder surfaceHolder)
        {
            try
            {
                OpenCamera();
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
        }

        public void SurfaceChanged(ISurfaceHolder surfaceHolder, Android.Graphics.Format format, int width, int height)
        {
        }

        public void SurfaceDestroyed(ISurfaceHolder surfaceHolder)
        {
            ReleaseCamera();
        }

        void OpenCamera()
        {
            camera = Camera.Open();
            camera.SetPreviewDisplay(holder);
            camera.StartPreview();
        }

        void ReleaseCamera()
        {
            // ReleaseCamera sets the field to null, so a second call does nothing. For example,
            // SurfaceDestroyed after OnPictureTaken does nothing.
            if (camera != null)
            {
                camera.StopPreview();
                camera.Release();
                camera = null;
            }
        }

        /// <summary>
        /// Logs a short message first, then the full exception.
        /// </summary>
        void LogError(Exception ex) { DataAccess.TransactionManager.LogError("Error in Camara: " + ex.Message); DataAccess.TransactionManager.LogException(ex); }
    }
}
