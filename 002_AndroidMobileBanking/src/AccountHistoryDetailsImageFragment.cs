/*
 * Shows the front and rear images of an ImgResp, each decoded from a string by StringToBitmap,
 * under a themed header whose back button calls GoBack. theImages must be set before the view is
 * created, because OnCreateView calls LoadImages straight away. LoadImages decodes FrontImage
 * unconditionally, while a null RearImage hides the rear view.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using DataAccess;
using DeviceBanking.DTO;

namespace AndroidMobileBanking
{
    public class AccountHistoryDetailsImageFragment : AndroidX.Fragment.App.Fragment
    {
        /// <summary>
        /// Invoked by the back button. In the details fragment it is set to
        /// HideHistoryDetailsImage, which removes this fragment.
        /// </summary>
        public Action GoBack { get; set; }
        public ImgResp theImages { get; set; }

        ImageView frontImage { get; set; }
        ImageView backImage { get; set; }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.accounthistorydetailsimagefragment, container, false);

            view.SetBackgroundColor(Colors.ScreenBackgroundColor);

            RelativeLayout topLayout = view.FindViewById<RelativeLayout>(Resource.Id.topLayout);
            topLayout.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));

            TextView accountHeading = view.FindViewById<TextView>(Resource.Id.accountHeading);
            accountHeading.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));

            ImageButton backImageButton = view.FindViewById<ImageButton>(Resource.Id.backImageButton);
            backImageButton.Click += (object sender, EventArgs e) => {
                GoBack();
            };

            frontImage = view.FindViewById<ImageView>(Resource.Id.frontImageView);
            backImage = view.FindViewById<ImageView>(Resource.Id.backImageView);

            LoadImages();

            return view;
        }

        public void LoadImages()
        {
            Bitmap bitmap = AndroidMobileBanking.StringToBitmap(theImages.FrontImage);
            BitmapDrawable image = new BitmapDrawable(Resources, bitmap);
            frontImage.SetImageDrawable(image);

            // Without a rear image, the rear view is removed with Gone and no empty image is left
            // showing.
            if (theImages.RearImage != null)
            {
                bitmap = AndroidMobileBanking.StringToBitmap(theImages.RearImage);
                image = new BitmapDrawable(Resources, bitmap);
                backImage.SetImageDrawable(image);
            }
            else
            {
                backImage.Visibility = ViewStates.Gone;
            }
        }
    }
}
