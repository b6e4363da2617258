/*
 * Routes a web page's file chooser request to the fragment: OnShowFileChooser stores the page's
 * callback through SetCallBack and then starts the camera through TakePhoto. Returning true tells
 * the WebView that the app will answer that callback.
 */
using Android.Webkit;
using System;
using Android.App;
using Android.Content;
using File = Java.IO.File;

namespace AndroidMobileBanking
{
    public class AlliedWebChromeClient : WebChromeClient
    {
        Activity context;
        Action TakePhoto;
        Action<IValueCallback> SetCallBack;

        public AlliedWebChromeClient(Activity con, Action photo, Action<IValueCallback> SetCB)
        {
            context = con;
            TakePhoto = photo;
            SetCallBack = SetCB;
        }

        public override bool OnShowFileChooser(WebView webView, IValueCallback filePathCallback, FileChooserParams fileChooserParams)
        {
            SetCallBack(filePathCallback);
            TakePhoto();

            return true;
        }
    }
}
