using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Webkit;

using Java.Interop;
using System;
using System.Linq;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Views.InputMethods;
using Android.Content.Res;
using Android.OS;
using Android.Provider;
using Java.IO;
using Android.Content.PM;
using System.IO;
using File = Java.IO.File;
using Android.Hardware.Display;
using Android.Media.Projection;

namespace AndroidMobileBanking
{
    public class AlliedWebViewClient : WebViewClient
    {
        Activity context { get; set; }


        public AlliedWebViewClient(Activity con)
        {
            context = con;
        }

        /// <summary>
        /// Text and email links are given to the phone's apps; every other link stays in the
        /// WebView.
        /// </summary>
        public override bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request)
        {
            // This is a substring match on the whole URL, so any URL that contains "sms" or
            // "mailto" anywhere is handed off.
            if (request.Url.ToString().Contains("sms") || request.Url.ToString().Contains("mailto"))
            {
                Intent i = new Intent(Intent.ActionSendto, request.Url);

                context.StartActivity(i);

                // Returning true stops the WebView from loading the link itself.
                return true;
            }
            else
            {
                return base.ShouldOverrideUrlLoading(view, request);
            }
        }
    }
}
