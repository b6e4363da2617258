/*
 * Builds the shortcuts home screen: a themed header with a menu button, a bank logo, and a grid of
 * fifteen image buttons with matching labels. OnCreateView gathers the buttons and labels into two
 * parallel lists in layout order and then calls LoadButtons. LoadButtons fills those slots from
 * the front, one shortcut for each permission the user holds, then Settings, and hides every slot
 * left over. Every shortcut and the menu button go through LoggedInActivity, so the fragment must
 * be hosted by that activity.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views.InputMethods;
using Android.Widget;
using DataAccess;
using DeviceBanking.DTO;
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using AndroidX.Fragment.App;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace AndroidMobileBanking
{
    public class ShortcutsFragment : Fragment
    {
        /// <summary>
        /// Parallel lists: index i in both lists is the same grid slot, and the order of the adds
        /// fixes the order in which slots fill.
        /// </summary>
        List<ImageButton> buttons { get; set; }
        List<TextView> textViews { get; set; }
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view;
            // Both the phone and the tablet layout must define every id looked up below; otherwise
            // FindViewById returns null and the next call on that view throws.
            if (AndroidMobileBanking.IsTablet(Activity))
            {
                view = inflater.Inflate(Resource.Layout.Shortcuts_Tablet, container, false);
            }
            else
            {
                view = inflater.Inflate(Resource.Layout.Shortcuts, container, false);
            }
            view.FindViewById<RelativeLayout>(Resource.Id.relativeLayout_Shortcuts).SetBackgroundColor(Colors.ScreenBackgroundColor);
            //Header
            var header = view.FindViewById<RelativeLayout>(Resource.Id.header_ll_Shortcuts);
            header.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));
            var bottomText = view.FindViewById<TextView>(Resource.Id.bottom_text_text_view_Shortcuts);
            bottomText.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));
            var bottomImageBtn = view.FindViewById<ImageButton>(Resource.Id.bottom_image_button);
            // The handler casts Activity to LoggedInActivity; under another host the cast throws
            // InvalidCastException.
            bottomImageBtn.Click += delegate
            {
                ((LoggedInActivity)Activity).ShowMenu();
            };
            // HeaderIconsLight must be the text "True" or "False" in any letter case, or
            // Boolean.Parse throws; "False" swaps in the dark menu icon.
            if (!Boolean.Parse(Settings.Instance.HeaderIconsLight))
            {
                bottomImageBtn.SetImageResource(Resource.Drawable.ic_menu_dark);
            }
            var headerShadow = view.FindViewById<View>(Resource.Id.shadow_view_Shortcuts);
            headerShadow.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));
            // Logo
            var bankLogoImageView = view.FindViewById<ImageView>(Resource.Id.bank_logo_Shortcuts);
            bankLogoImageView.SetBackgroundColor(Colors.ShortcutsLogoBackgroundColor);
            // The logo comes from a settings string that StringToBitmap turns into a bitmap,
            // wrapped in a BitmapDrawable built with this fragment's Resources.
            var bitmap = AndroidMobileBanking.StringToBitmap(Settings.Instance.BanklogoShortcuts);
            var drawable = new Android.Graphics.Drawables.BitmapDrawable(Resources, bitmap);
            bankLogoImageView.SetImageDrawable(drawable);
            //Buttons
            buttons = new List<ImageButton>();
            // The ids name features, but LoadButtons assigns features by position, not by id:
            // without transfer permission, Deposits is shown in the transfers_button slot.
            buttons.Add(view.FindViewById<ImageButton>(Resource.Id.accounts_button));
            buttons.Add(view.FindViewById<ImageButton>(Resource.Id.transfers_button));
            buttons.Add(view.FindViewById<ImageButton>(Resource.Id.deposits_button));
            buttons.Add(view.FindViewById<ImageButton>(Resource.Id.bill_pay_button));
            buttons.Add(view.FindViewById<ImageButton>(Resource.Id.authorize_button));
            buttons.Add(view.FindViewById<ImageButton>(Resource.Id.user_admin_button));
            buttons.Add(view.FindViewById<ImageButton>(Resource.Id.card_control_button));
            buttons.Add(view.FindViewById<ImageButton>(Resource.Id.documents_button));
            buttons.Add(view.FindViewById<ImageButton>(Resource.Id.money_desktop_button));

            buttons.Add(view.FindViewById<ImageButton>(Resource.Id.p2p_button));
            buttons.Add(view.FindViewById<ImageButton>(Resource.Id.messages_button));
            buttons.Add(view.FindViewById<ImageButton>(Resource.Id.ealerts_button));
            buttons.Add(view.FindViewById<ImageButton>(Resource.Id.settings_button));
            buttons.Add(view.FindViewById<ImageButton>(Resource.Id.Micro_Deposit_button));
            buttons.Add(view.FindViewById<ImageButton>(Resource.Id.Promotions_button));

            //TextViews
            textViews = new List<TextView>();
            // The labels must be added in the same order as the buttons so that each label sits
            // under its button.
            textViews.Add(view.FindViewById<TextView>(Resource.Id.accounts_title_textView));
            textViews.Add(view.FindViewById<TextView>(Resource.Id.transfers_title_textView));
            textViews.Add(view.FindViewById<TextView>(Resource.Id.deposits_title_textView));
            textViews.Add(view.FindViewById<TextView>(Resource.Id.bill_pay_title_textView));
            textViews.Add(view.FindViewById<TextView>(Resource.Id.authorize_title_textView));
            textViews.Add(view.FindViewById<TextView>(Resource.Id.user_admin_title_textView));
            textViews.Add(view.FindViewById<TextView>(Resource.Id.card_control_title_textView));
            textViews.Add(view.FindViewById<TextView>(Resource.Id.documents_title_textView));
            textViews.Add(view.FindViewById<TextView>(Resource.Id.money_desktop_title_textView));

            textViews.Add(view.FindViewById<TextView>(Resource.Id.p2p_title_textView));
            textViews.Add(view.FindViewById<TextView>(Resource.Id.messages_title_textView));
            textViews.Add(view.FindViewById<TextView>(Resource.Id.ealerts_title_textView));
            textViews.Add(view.FindViewById<TextView>(Resource.Id.settings_title_textView));
            textViews.Add(view.FindViewById<TextView>(Resource.Id.Micro_Deposit_title_textView));
            textViews.Add(view.FindViewById<TextView>(Resource.Id.Promotions_title_textView));

            // Only the colour is set here; the visibility and text of each label are set by
            // LoadButtons.
            foreach (TextView tv in textViews)
            {
                tv.SetTextColor(Colors.AccountCellTextColor);
            }

            // Runs only after both lists hold all fifteen views, because LoadButtons indexes them
            // directly.
            LoadButtons();

            return view;
        }

        /// <summary>
        /// Drops the list's references to views once the view hierarchy is destroyed; the lists are
        /// rebuilt from new views on the next OnCreateView.
        /// </summary>
        public override void OnDestroyView()
        {
            base.OnDestroyView();

            for (int i = 0; i < buttons.Count - 1; i++)
            {
                buttons[i].SetImageResource(Android.Graphics.Color.Transparent);
                buttons[i] = null;
            }

            for (int i = 0; i < textViews.Count - 1; i++)
            {
                textViews[i] = null;
            }
        }

        /// <summary>
        /// Goes through the features in a fixed order. i is the next free slot and moves on only
        /// when a shortcut is placed, so visible shortcuts are packed from slot 0 with no gaps.
        /// Each placed slot gets a visible button, a dark or light image matching the theme, a
        /// click handler and a visible label. For example, a user with only Accounts and Bill Pay
        /// permission gets Accounts in slot 0, Bill Pay in slot 1 and Settings in slot 2, and slots
        /// 3 to 14 are hidden.
        /// </summary>
        public void LoadButtons()
        {
            // i also counts the shortcuts placed. With twelve permission checks plus Settings, it
            // is at most 13 when the hiding loop starts.
            int i = 0;

            if (Permissions.HasAccountPermission())
            {
                buttons[i].Visibility = ViewStates.Visible;
                if (Colors.IsDarkMode)
                {
                    buttons[i].SetImageResource(Resource.Drawable.Accounts_shortcut_dark);
                }
                else
                {
                    buttons[i].SetImageResource(Resource.Drawable.Accounts_shortcut_light);
                }
                // The feature a button opens is fixed by the block that placed it, not by the
                // button's id; the handler calls ShowMenuFragment with that feature's type.
                buttons[i].Click += delegate
                {
                    ((LoggedInActivity)Activity).ShowMenuFragment(MenuFragmentTypes.MenuFragmentType.Accounts);
                };

                textViews[i].Visibility = ViewStates.Visible;
                textViews[i].Text = "Accounts";

                i++;
            }

            // The same pattern repeats for each feature: it is placed only when its permission
            // check passes, in the next free slot.
            if (Permissions.HasTransferPermission())
            {
                buttons[i].Visibility = ViewStates.Visible;
                if (Colors.IsDarkMode)
                {
                    buttons[i].SetImageResource(Resource.Drawable.Transfers_shortcut_dark);
                }
                else
                {
                    buttons[i].SetImageResource(Resource.Drawable.Transfers_shortcut_light);
                }
                buttons[i].Click += delegate
                {
                    ((LoggedInActivity)Activity).ShowMenuFragment(MenuFragmentTypes.MenuFragmentType.Transfers);
                };

                textViews[i].Visibility = ViewStates.Visible;
                textViews[i].Text = "Transfers";

                i++;
            }

            if (Permissions.HasDepositPermission())
            {
                buttons[i].Visibility = ViewStates.Visible;
                if (Colors.IsDarkMode)
                {
                    buttons[i].SetImageResource(Resource.Drawable.Deposits_shortcut_dark);
                }
                else
                {
                    buttons[i].SetImageResource(Resource.Drawable.Deposits_shortcut_light);
                }
                buttons[i].Click += delegate
                {
                    ((LoggedInActivity)Activity).ShowMenuFragment(MenuFragmentTypes.MenuFragmentType.Deposits);
                };

                textViews[i].Visibility = ViewStates.Visible;
                textViews[i].Text = "Deposits";

                i++;
            }

            if (Permissions.HasBillPayPermission())
            {
                buttons[i].Visibility = ViewStates.Visible;
                if (Colors.IsDarkMode)
                {
                    buttons[i].SetImageResource(Resource.Drawable.BillPay_shortcut_dark);
                }
                else
                {
                    buttons[i].SetImageResource(Resource.Drawable.BillPay_shortcut_light);
                }
                buttons[i].Click += delegate
                {
                    ((LoggedInActivity)Activity).ShowMenuFragment(MenuFragmentTypes.MenuFragmentType.BillPay);
                };

                textViews[i].Visibility = ViewStates.Visible;
                textViews[i].Text = "Bill Pay";

                i++;
            }

            if (Permissions.HasAuthorizePermission())
            {
                buttons[i].Visibility = ViewStates.Visible;
                if (Colors.IsDarkMode)
                {
                    buttons[i].SetImageResource(Resource.Drawable.Authorize_shortcut_dark);
                }
                else
                {
                    buttons[i].SetImageResource(Resource.Drawable.Authorize_shortcut_light);
                }
                buttons[i].Click += delegate
                {
                    ((LoggedInActivity)Activity).ShowMenuFragment(MenuFragmentTypes.MenuFragmentType.Authorize);
                };

                textViews[i].Visibility = ViewStates.Visible;
                textViews[i].Text = "Authorize";

                i++;
            }

            if (Permissions.HasUserAdministrationPermission())
            {
                buttons[i].Visibility = ViewStates.Visible;
                if (Colors.IsDarkMode)
                {
                    buttons[i].SetImageResource(Resource.Drawable.UserAdmin_shortcut_dark);
                }
                else
                {
                    buttons[i].SetImageResource(Resource.Drawable.UserAdmin_shortcut_light);
                }
                buttons[i].Click += delegate
                {
                    ((LoggedInActivity)Activity).ShowMenuFragment(MenuFragmentTypes.MenuFragmentType.UserAdmin);
                };

                textViews[i].Visibility = ViewStates.Visible;
                textViews[i].Text = "User Admin";

                i++;
            }

            if (Permissions.HasCardControlPermission())
            {
                buttons[i].Visibility = ViewStates.Visible;
                if (Colors.IsDarkMode)
                {
                    buttons[i].SetImageResource(Resource.Drawable.CardControl_shortcut_dark);
                }
                else
                {
                    buttons[i].SetImageResource(Resource.Drawable.CardControl_shortcut_light);
                }
                buttons[i].Click += delegate
                {
                    ((LoggedInActivity)Activity).ShowMenuFragment(MenuFragmentTypes.MenuFragmentType.CardControl);
                };

                textViews[i].Visibility = ViewStates.Visible;
                textViews[i].Text = "Card Control";

                i++;
            }

            if (Permissions.HasDocumentsPermission())
            {
                buttons[i].Visibility = ViewStates.Visible;
                if (Colors.IsDarkMode)
                {
                    buttons[i].SetImageResource(Resource.Drawable.Documents_shortcut_dark);
                }
                else
                {
                    buttons[i].SetImageResource(Resource.Drawable.Documents_shortcut_light);
                }
                buttons[i].Click += delegate
                {
                    ((LoggedInActivity)Activity).ShowMenuFragment(MenuFragmentTypes.MenuFragmentType.Documents);
                };

                textViews[i].Visibility = ViewStates.Visible;
                textViews[i].Text = "Documents";

                i++;
            }

            if (Permissions.HasMoneyDeskopPermission())
            {
                buttons[i].Visibility = ViewStates.Visible;
                if (Colors.IsDarkMode)
                {
                    buttons[i].SetImageResource(Resource.Drawable.MoneyDesktop_shortcut_dark);
                }
                else
                {
                    buttons[i].SetImageResource(Resource.Drawable.MoneyDesktop_shortcut_light);
                }
                buttons[i].Click += delegate
                {
                    ((LoggedInActivity)Activity).ShowMenuFragment(MenuFragmentTypes.MenuFragmentType.MoneyDesktop);
                };

                textViews[i].Visibility = ViewStates.Visible;
                // The MoneyDesktop label is read from TransactionManager.SessionData instead of
                // fixed text, so its wording comes from the session.
                textViews[i].Text = TransactionManager.SessionData.MoneyDesktopDisplayName;

                i++;
            }

            if (Permissions.HasP2PPermission())
            {
                buttons[i].Visibility = ViewStates.Visible;
                if (Colors.IsDarkMode)
                {
                    buttons[i].SetImageResource(Resource.Drawable.P2P_shortcut_dark);
                }
                else
                {
                    buttons[i].SetImageResource(Resource.Drawable.P2P_shortcut_light);
                }
                buttons[i].Click += delegate
                {
                    ((LoggedInActivity)Activity).ShowMenuFragment(MenuFragmentTypes.MenuFragmentType.P2p);
                };

                textViews[i].Visibility = ViewStates.Visible;
                // The P2P label, like MoneyDesktop's, is read from the session data.
                textViews[i].Text = TransactionManager.SessionData.P2PDisplayName;

                i++;
            }

            if (Permissions.HasMessagesPermission())
            {
                buttons[i].Visibility = ViewStates.Visible;
                if (Colors.IsDarkMode)
                {
                    buttons[i].SetImageResource(Resource.Drawable.Messages_shortcut_dark);
                }
                else
                {
                    buttons[i].SetImageResource(Resource.Drawable.Messages_shortcut_light);
                }
                buttons[i].Click += delegate
                {
                    ((LoggedInActivity)Activity).ShowMenuFragment(MenuFragmentTypes.MenuFragmentType.Messages);
                };

                textViews[i].Visibility = ViewStates.Visible;
                textViews[i].Text = "Messages";

                i++;
            }

            if (Permissions.HaseAlertsPermission())
            {
                buttons[i].Visibility = ViewStates.Visible;
                if (Colors.IsDarkMode)
                {
                    buttons[i].SetImageResource(Resource.Drawable.Alerts_shortcut_dark);
                }
                else
                {
                    buttons[i].SetImageResource(Resource.Drawable.Alerts_shortcut_light);
                }
                buttons[i].Click += delegate
                {
                    ((LoggedInActivity)Activity).ShowMenuFragment(MenuFragmentTypes.MenuFragmentType.eAlerts);
                };

                textViews[i].Visibility = ViewStates.Visible;
                textViews[i].Text = "eAlerts";

                i++;
            }

            // hasSettings is always true, so Settings is always placed, after every permission
            // shortcut.
            bool hasSettings = true;
            if (hasSettings)
            {
                buttons[i].Visibility = ViewStates.Visible;
                if (Colors.IsDarkMode)
                {
                    buttons[i].SetImageResource(Resource.Drawable.Settings_shortcut_dark);
                }
                else
                {
                    buttons[i].SetImageResource(Resource.Drawable.Settings_shortcut_light);
                }
                buttons[i].Click += delegate
                {
                    ((LoggedInActivity)Activity).ShowMenuFragment(MenuFragmentTypes.MenuFragmentType.Settings);
                };

                textViews[i].Visibility = ViewStates.Visible;
                textViews[i].Text = "Settings";

                i++;
            }

            // Hides the unused slots. At most 13 of the 15 slots are filled, so i is at most 13
            // here and the do-while hides at least two slots; with 4 shortcuts placed it hides
            // slots 4 to 14. Invisible keeps each slot's space, so the grid layout does not shift.
            do
            {
                buttons[i].Visibility = ViewStates.Invisible;
                textViews[i].Visibility = ViewStates.Invisible;
                i++;
            }
            while (i != buttons.Count);
        }
    }
}
