/*
 * Shows a tappable grid of image buttons and records which one the user picked. Initialize sets
 * the two border paints once. LoadImages then builds one ImageButton per bitmap, tagging each with
 * its list index, and positions them in rows of three with relative-layout rules. Each button's
 * click handler updates the shared buttons list and MultiKeyAnswer, so that at most one index is
 * selected at a time.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables.Shapes;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Interop;
using System;
using System.Collections.Generic;

namespace AndroidMobileBanking
{
    public class ImageChallengeControl : RelativeLayout
    {
        /// <summary>
        /// Screen pixel density read from the display metrics, used to turn the 66 dp button size
        /// into pixels.
        /// </summary>
        private float density {  get; set; }
        /// <summary>
        /// Context passed to the constructor; Initialize casts it to Activity, and LoadImages
        /// creates the buttons with it.
        /// </summary>
        private Context activity { get; set; }
        /// <summary>
        /// Every ImageButton created by LoadImages, in image order, so buttons[i] shows images[i];
        /// click handlers loop over it to reset alpha and borders, and calling LoadImages again
        /// appends to it.
        /// </summary>
        private List<View> buttons = new List<View>();
        /// <summary>
        /// Stroke-only rectangle drawn behind every unselected button; one instance is assigned to
        /// all of them.
        /// </summary>
        private ShapeDrawable border = new ShapeDrawable();
        private ShapeDrawable selectedBorder = new ShapeDrawable();
        /// <summary>
        /// Index of the selected image in the list given to LoadImages, or -1 when nothing is
        /// selected; the click handlers set and clear it.
        /// </summary>
        public int MultiKeyAnswer = -1;

        /// <summary>
        /// Inflation constructor; both constructors run the same Initialize.
        /// </summary>
        public ImageChallengeControl(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context);
        }

        public ImageChallengeControl(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize(context);
        }

        /// <summary>
        /// Requires the context to be an Activity, because the cast below is needed to reach its
        /// WindowManager; any other context throws InvalidCastException.
        /// </summary>
        private void Initialize(Context context)
        {
            activity = context;
            DisplayMetrics displayMetrics = new DisplayMetrics();
            ((Activity)activity).WindowManager.DefaultDisplay.GetMetrics(displayMetrics);
            // For example, a density of 2.0 makes each 66 dp button 132 pixels square in
            // LoadImages.
            density = displayMetrics.Density;

            border.Shape = new RectShape();
            // bool.Parse accepts only "True" or "False" in any case, surrounding whitespace
            // allowed, and throws FormatException for any other setting value; true gives a white
            // border, false a black one.
            if (bool.Parse(Settings.Instance.LoginIconsLight))
            {
                border.Paint.Color = Color.White;
            }
            else
            {
                border.Paint.Color = Color.Black;
            }
            // Both borders use the same 15-pixel stroke, so selecting a button changes only its
            // colour and not its size.
            border.Paint.StrokeWidth = 15f;
            border.Paint.SetStyle(Paint.Style.Stroke);

            selectedBorder.Shape = new RectShape();
            // The selected border takes its colour from the header background setting, so the
            // chosen image is outlined in the header colour.
            selectedBorder.Paint.Color = AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor);
            selectedBorder.Paint.StrokeWidth = 15f;
            selectedBorder.Paint.SetStyle(Paint.Style.Stroke);
        }

        /// <summary>
        /// Creates one button per bitmap for any count, but lays them out and adds them to this
        /// view only when the list holds exactly 3, 6 or 9 images. For other counts the buttons
        /// still go into the buttons list but are never shown.
        /// </summary>
        public void LoadImages(List<Bitmap> images)
        {
            foreach (var image in images)
            {
                // GenerateViewId gives each button a unique id, which the LeftOf, RightOf and
                // Below rules below need in order to refer to a neighbour.
                var newButton = new ImageButton(activity)
                {
                    Id = View.GenerateViewId()
                };
                // The tag holds the position of the first matching reference, so a bitmap that
                // appears twice in the list gets the lower index on both buttons.
                newButton.Tag = images.IndexOf(image);
                newButton.SetImageBitmap(image);
                newButton.SetBackgroundColor(Color.Transparent);
                newButton.SetScaleType(ImageView.ScaleType.FitXy);
                newButton.Background = border;
                newButton.SetPadding(8, 8, 8, 8);

                // Toggle logic. For example, with nothing selected, tapping button 2 dims every
                // button to 0.5, resets their borders, then restores button 2 to full alpha with
                // the selected border, so MultiKeyAnswer becomes 2. Tapping button 2 again
                // restores full alpha on all buttons and sets MultiKeyAnswer back to -1.
                newButton.Click += (a, c) =>
                {
                    if ((int)newButton.Tag == MultiKeyAnswer)
                    {
                        foreach (ImageButton button in buttons)
                        {
                            button.Alpha = 1f;
                        }
                        newButton.Background = border;
                        MultiKeyAnswer = -1;
                    }
                    else
                    {
                        // Every button is reset first, so the previously selected one loses its
                        // highlight before the tapped one gets it.
                        foreach (ImageButton button in buttons)
                        {
                            button.Alpha = 0.5f;
                            button.Background = border;
                        }
                        MultiKeyAnswer = (int)newButton.Tag;
                        newButton.Alpha = 1f;
                        newButton.Background = selectedBorder;
                    }
                };

                buttons.Add(newButton);
            }

            // Width and height are scaled by density, while the 5-pixel margins and 8-pixel
            // padding are raw pixels and do not scale.
            var layoutParams = new LayoutParams((int)(66 * density), (int)(66 * density));

            switch (images.Count)
            {
                // One row: the middle image (index 1) is centred, and indexes 0 and 2 are placed
                // left and right of it.
                case 3:
                    //First button setup
                    layoutParams.SetMargins(5, 5, 5, 5);
                    // The centred middle button anchors its row, so it must get its rules first,
                    // before its neighbours refer to its id.
                    layoutParams.AddRule(LayoutRules.CenterHorizontal);
                    buttons[1].LayoutParameters = layoutParams;
                    this.AddView(buttons[1]);

                    //Second button setup
                    layoutParams = new LayoutParams((int)(66 * density), (int)(66 * density));
                    layoutParams.SetMargins(5, 5, 5, 5);
                    layoutParams.AddRule(LayoutRules.LeftOf, buttons[1].Id);
                    buttons[0].LayoutParameters = layoutParams;
                    this.AddView(buttons[0]);

                    //Third button setup
                    layoutParams = new LayoutParams((int)(66 * density), (int)(66 * density));
                    layoutParams.SetMargins(5, 5, 5, 5);
                    layoutParams.AddRule(LayoutRules.RightOf, buttons[1].Id);
                    buttons[2].LayoutParameters = layoutParams;
                    this.AddView(buttons[2]);
                    break;
                // Two rows: the first row matches the three-image case; in the second, index 4 is
                // centred below index 1, and indexes 3 and 5 sit beside it and below 0 and 2.
                case 6:
                    //First button setup
                    layoutParams.SetMargins(5, 5, 5, 5);
                    layoutParams.AddRule(LayoutRules.CenterHorizontal);
                    buttons[1].LayoutParameters = layoutParams;
                    this.AddView(buttons[1]);

                    //Second button setup
                    layoutParams = new LayoutParams((int)(66 * density), (int)(66 * density));
                    layoutParams.SetMargins(5, 5, 5, 5);
                    layoutParams.AddRule(LayoutRules.LeftOf, buttons[1].Id);
                    buttons[0].LayoutParameters = layoutParams;
                    this.AddView(buttons[0]);

                    //Third button setup
                    layoutParams = new LayoutParams((int)(66 * density), (int)(66 * density));
                    layoutParams.SetMargins(5, 5, 5, 5);
                    layoutParams.AddRule(LayoutRules.RightOf, buttons[1].Id);
                    buttons[2].LayoutParameters = layoutParams;
                    this.AddView(buttons[2]);

                    //First button setup
                    layoutParams = new LayoutParams((int)(66 * density), (int)(66 * density));
                    layoutParams.SetMargins(5, 5, 5, 5);
                    layoutParams.AddRule(LayoutRules.CenterHorizontal);
                    // Below plus CenterHorizontal puts this button directly under the first row's
                    // middle button.
                    layoutParams.AddRule(LayoutRules.Below, buttons[1].Id);
                    buttons[4].LayoutParameters = layoutParams;
                    this.AddView(buttons[4]);

                    //Second button setup
                    layoutParams = new LayoutParams((int)(66 * density), (int)(66 * density));
                    layoutParams.SetMargins(5, 5, 5, 5);
                    layoutParams.AddRule(LayoutRules.LeftOf, buttons[4].Id);
                    // Two rules are needed here: LeftOf sets the column beside the centred button,
                    // and Below sets the row under the button above.
                    layoutParams.AddRule(LayoutRules.Below, buttons[0].Id);
                    buttons[3].LayoutParameters = layoutParams;
                    this.AddView(buttons[3]);

                    //Third button setup
                    layoutParams = new LayoutParams((int)(66 * density), (int)(66 * density));
                    layoutParams.SetMargins(5, 5, 5, 5);
                    layoutParams.AddRule(LayoutRules.RightOf, buttons[4].Id);
                    layoutParams.AddRule(LayoutRules.Below, buttons[2].Id);
                    buttons[5].LayoutParameters = layoutParams;
                    this.AddView(buttons[5]);
                    break;
                // Three rows: the first two match the six-image case, and the third centres index
                // 7 below 4, with 6 and 8 below 3 and 5.
                case 9:
                    //First button setup
                    layoutParams.SetMargins(5, 5, 5, 5);
                    layoutParams.AddRule(LayoutRules.CenterHorizontal);
                    buttons[1].LayoutParameters = layoutParams;
                    this.AddView(buttons[1]);

                    //Second button setup
                    layoutParams = new LayoutParams((int)(66 * density), (int)(66 * density));
                    layoutParams.SetMargins(5, 5, 5, 5);
                    layoutParams.AddRule(LayoutRules.LeftOf, buttons[1].Id);
                    buttons[0].LayoutParameters = layoutParams;
                    this.AddView(buttons[0]);

                    //Third button setup
                    layoutParams = new LayoutParams((int)(66 * density), (int)(66 * density));
                    layoutParams.SetMargins(5, 5, 5, 5);
                    layoutParams.AddRule(LayoutRules.RightOf, buttons[1].Id);
                    buttons[2].LayoutParameters = layoutParams;
                    this.AddView(buttons[2]);

                    //First button setup
                    layoutParams = new LayoutParams((int)(66 * density), (int)(66 * density));
                    layoutParams.SetMargins(5, 5, 5, 5);
                    layoutParams.AddRule(LayoutRules.CenterHorizontal);
                    layoutParams.AddRule(LayoutRules.Below, buttons[1].Id);
                    buttons[4].LayoutParameters = layoutParams;
                    this.AddView(buttons[4]);

                    //Second button setup
                    layoutParams = new LayoutParams((int)(66 * density), (int)(66 * density));
                    layoutParams.SetMargins(5, 5, 5, 5);
                    layoutParams.AddRule(LayoutRules.LeftOf, buttons[4].Id);
                    layoutParams.AddRule(LayoutRules.Below, buttons[0].Id);
                    buttons[3].LayoutParameters = layoutParams;
                    this.AddView(buttons[3]);

                    //Third button setup
                    layoutParams = new LayoutParams((int)(66 * density), (int)(66 * density));
                    layoutParams.SetMargins(5, 5, 5, 5);
                    layoutParams.AddRule(LayoutRules.RightOf, buttons[4].Id);
                    layoutParams.AddRule(LayoutRules.Below, buttons[2].Id);
                    buttons[5].LayoutParameters = layoutParams;
                    this.AddView(buttons[5]);

                    //First button setup
                    layoutParams = new LayoutParams((int)(66 * density), (int)(66 * density));
                    layoutParams.SetMargins(5, 5, 5, 5);
                    layoutParams.AddRule(LayoutRules.CenterHorizontal);
                    // Each row is anchored on the middle button of the row above, so the grid
                    // stays centred as a 3 by 3 block.
                    layoutParams.AddRule(LayoutRules.Below, buttons[4].Id);
                    buttons[7].LayoutParameters = layoutParams;
                    this.AddView(buttons[7]);

                    //Second button setup
                    layoutParams = new LayoutParams((int)(66 * density), (int)(66 * density));
                    layoutParams.SetMargins(5, 5, 5, 5);
                    layoutParams.AddRule(LayoutRules.LeftOf, buttons[7].Id);
                    layoutParams.AddRule(LayoutRules.Below, buttons[3].Id);
                    buttons[6].LayoutParameters = layoutParams;
                    this.AddView(buttons[6]);

                    //Third button setup
                    layoutParams = new LayoutParams((int)(66 * density), (int)(66 * density));
                    layoutParams.SetMargins(5, 5, 5, 5);
                    layoutParams.AddRule(LayoutRules.RightOf, buttons[7].Id);
                    layoutParams.AddRule(LayoutRules.Below, buttons[5].Id);
                    buttons[8].LayoutParameters = layoutParams;
                    this.AddView(buttons[8]);
                    // Any count other than 3, 6 or 9 reaches no case, so no buttons are added to
                    // the view.
                    break;
            }
        }
    }
}
