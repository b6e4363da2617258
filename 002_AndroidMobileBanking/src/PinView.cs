/*
 * Shows four PIN dots over a single EditText and reports the PIN once four characters have been
 * typed. Tapping any dot focuses the EditText and toggles the soft keyboard. Every text change
 * redraws the dots, so a text of length N fills the first N. At length four the text is passed to
 * OnPinEntered, which the owner sets beforehand. ResetPin empties the text, which fires the same
 * handler and clears the dots. The light or dark icon set is chosen on each change from
 * Settings.Instance.LoginIconsLight.
 */
using Android.Content;
using AndroidX.AppCompat.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Content.PM;
using Android.Content.Res;
using Android.Views.InputMethods;
using Android.Text;
using System;
using Android.Widget;
using Android.Util;

namespace AndroidMobileBanking
{
	public class PinView : LinearLayout
	{
		ImageView image1, image2, image3, image4;
		EditText editText;
		Context cntx { get; set; }

		/// <summary>
		/// This is called from inside the TextChanged handler. If the callee calls ResetPin, the
		/// handler is re-entered with length 0.
		/// </summary>
		public Action<string> OnPinEntered;

		public PinView(Context con) : base(con)
		{
			Initialize(con);
		}

		public PinView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize(context);
		}

		public PinView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize(context);
		}

		/// <summary>
		/// All three constructors share this method. The context is kept in cntx so HideKeyboard
		/// can fetch the input service later.
		/// </summary>
		void Initialize(Context con)
		{
			cntx = con;
			var v = LayoutInflater.From(con).Inflate(Resource.Layout.pinView, this, true);
			InputMethodManager imm = (InputMethodManager)con.GetSystemService(Context.InputMethodService);
			image1 = v.FindViewById<ImageView>(Resource.Id.pinView_image1);
			// ToggleSoftInput flips the keyboard's state, so a tap while the keyboard is open can
			// close it rather than show it.
			image1.Click += (a, c) =>
			{
				editText.RequestFocus();
				imm.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);
			};

			image2 = v.FindViewById<ImageView>(Resource.Id.pinView_image2);
			image2.Click += (a, c) =>
			{
				editText.RequestFocus();
				imm.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);
			};

			image3 = v.FindViewById<ImageView>(Resource.Id.pinView_image3);
			image3.Click += (a, c) =>
			{
				editText.RequestFocus();
				imm.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);
			};

			image4 = v.FindViewById<ImageView>(Resource.Id.pinView_image4);
			image4.Click += (a, c) =>
			{
				editText.RequestFocus();
				imm.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);
			};

			editText = v.FindViewById<EditText>(Resource.Id.pinView_editText);
			// Focus and the keyboard are requested as soon as the view is built, so typing can
			// start without a tap.
			editText.RequestFocus();
			imm.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);
			editText.TextChanged += (a, c) =>
			{
				if (Boolean.Parse(Settings.Instance.LoginIconsLight))
				{
					// For example, "12" fills image1 and image2 and empties image3 and image4.
					// Lengths above four match no case and leave the dots unchanged.
					switch (editText.Text.Length)
					{
						case 0:
							image1.SetImageResource(Resource.Drawable.PinIconLight);
							image2.SetImageResource(Resource.Drawable.PinIconLight);
							image3.SetImageResource(Resource.Drawable.PinIconLight);
							image4.SetImageResource(Resource.Drawable.PinIconLight);
							break;
						case 1:
							image1.SetImageResource(Resource.Drawable.PinIconLightFill);
							image2.SetImageResource(Resource.Drawable.PinIconLight);
							image3.SetImageResource(Resource.Drawable.PinIconLight);
							image4.SetImageResource(Resource.Drawable.PinIconLight);
							break;
						case 2:
							image1.SetImageResource(Resource.Drawable.PinIconLightFill);
							image2.SetImageResource(Resource.Drawable.PinIconLightFill);
							image3.SetImageResource(Resource.Drawable.PinIconLight);
							image4.SetImageResource(Resource.Drawable.PinIconLight);
							break;
						case 3:
							image1.SetImageResource(Resource.Drawable.PinIconLightFill);
							image2.SetImageResource(Resource.Drawable.PinIconLightFill);
							image3.SetImageResource(Resource.Drawable.PinIconLightFill);
							image4.SetImageResource(Resource.Drawable.PinIconLight);
							break;
						case 4:
							image1.SetImageResource(Resource.Drawable.PinIconLightFill);
							image2.SetImageResource(Resource.Drawable.PinIconLightFill);
							image3.SetImageResource(Resource.Drawable.PinIconLightFill);
							image4.SetImageResource(Resource.Drawable.PinIconLightFill);
							OnPinEntered(editText.Text);
							break;
					}
				}
				else
				{
					switch (editText.Text.Length)
					{
						case 0:
							image1.SetImageResource(Resource.Drawable.PinIcon);
							image2.SetImageResource(Resource.Drawable.PinIcon);
							image3.SetImageResource(Resource.Drawable.PinIcon);
							image4.SetImageResource(Resource.Drawable.PinIcon);
							break;
						case 1:
							image1.SetImageResource(Resource.Drawable.PinIconFill);
							image2.SetImageResource(Resource.Drawable.PinIcon);
							image3.SetImageResource(Resource.Drawable.PinIcon);
							image4.SetImageResource(Resource.Drawable.PinIcon);
							break;
						case 2:
							image1.SetImageResource(Resource.Drawable.PinIconFill);
							image2.SetImageResource(Resource.Drawable.PinIconFill);
							image3.SetImageResource(Resource.Drawable.PinIcon);
							image4.SetImageResource(Resource.Drawable.PinIcon);
							break;
						case 3:
							image1.SetImageResource(Resource.Drawable.PinIconFill);
							image2.SetImageResource(Resource.Drawable.PinIconFill);
							image3.SetImageResource(Resource.Drawable.PinIconFill);
							image4.SetImageResource(Resource.Drawable.PinIcon);
							break;
						case 4:
							image1.SetImageResource(Resource.Drawable.PinIconFill);
							image2.SetImageResource(Resource.Drawable.PinIconFill);
							image3.SetImageResource(Resource.Drawable.PinIconFill);
							image4.SetImageResource(Resource.Drawable.PinIconFill);
							OnPinEntered(editText.Text);
							break;
					}
				}
			};
			// Only the dark theme sets its empty icons here. With the light theme, the dots keep
			// the images from the inflated layout until the first text change.
			if (!(Boolean.Parse(Settings.Instance.LoginIconsLight)))
			{
				image1.SetImageResource(Resource.Drawable.PinIcon);
				image2.SetImageResource(Resource.Drawable.PinIcon);
				image3.SetImageResource(Resource.Drawable.PinIcon);
				image4.SetImageResource(Resource.Drawable.PinIcon);
			}
		}

		public void HideKeyboard()
		{
			InputMethodManager imm = (InputMethodManager)cntx.GetSystemService(Context.InputMethodService);

			// Flag 0 places no restriction on hiding, so the keyboard closes however it was
			// opened.
			imm.HideSoftInputFromWindow(editText.WindowToken, 0);
		}

		/// <summary>
		/// Setting Text fires TextChanged with length 0, which resets all four dots.
		/// </summary>
		public void ResetPin()
		{
			editText.Text = "";
		}
	}
}
