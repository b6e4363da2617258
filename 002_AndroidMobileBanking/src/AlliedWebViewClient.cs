/*
 * Keeps normal web navigation inside the WebView but sends sms, smsto and mailto links to another
 * app through an ACTION_SENDTO intent built from the link itself. The activity passed to the
 * constructor is used only to start that intent.
 */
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

        public override bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request)
        {
            // Only URLs whose scheme is sms, smsto or mailto are handed off.
            string scheme = request.Url.Scheme?.ToLowerInvariant();
            // A null scheme falls through to the base method. Returning true in this branch stops
            // the WebView from loading the link whether or not an app opened it, and a missing
            // handler is silently ignored.
            if (scheme == "sms" || scheme == "smsto" || scheme == "mailto")
            {
                Intent i = new Intent(Intent.ActionSendto, request.Url);

                try
                {
                    context.StartActivity(i);
                }
                catch (ActivityNotFoundException)
                {
                }

                return true;
            }
            else
            {
                return base.ShouldOverrideUrlLoading(view, request);
            }
        }
    }
}
