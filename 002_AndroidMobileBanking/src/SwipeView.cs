/*
 * Tracks a finger drag across nine node images and turns the nodes it passes into a digit string.
 * A Down starts tracking. Each Move tests the raw screen point against every node, and the first
 * entry into a node records its number from 1 to 9 and lights it up. An Up passes the joined
 * numbers to OnSwipeComplete when at least two nodes were visited. ResetSwipe then clears the
 * record and redraws every node as inactive.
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
using System.Text;
using Android.Widget;
using Android.Util;
using System.Timers;
using Android.Views.Animations;
using System.Collections.Generic;
using System.Linq;

namespace AndroidMobileBanking
{
	public class SwipeView : LinearLayout
	{
		bool isSwiping { get; set; }
		string firstSwipe { get; set; }
		/// <summary>
		/// Holds the visited node numbers (index plus one) in the order visited, without repeats.
		/// </summary>
		List<int> swipecode { get; set; } = new List<int>();

		ImageView[] nodes { get; set; }

		public Action<string> OnSwipeComplete;
		bool isSetupMode { get; set; } = false;

		public SwipeView(Context con) : base(con)
		{
			Initialize(con);
		}

		public SwipeView(Context con, IAttributeSet attrs) : base(con, attrs)
		{
			Initialize(con);
		}

		public SwipeView(IntPtr ptr, Android.Runtime.JniHandleOwnership handle) : base(ptr, handle)
		{
		}

		void Initialize(Context con)
		{
			var v = LayoutInflater.From(con).Inflate(Resource.Layout.swipeView, this, true);
			
			nodes = new ImageView[9];
			nodes[0] = v.FindViewById<ImageView>(Resource.Id.swipe_node1);
			nodes[1] = v.FindViewById<ImageView>(Resource.Id.swipe_node2);
			nodes[2] = v.FindViewById<ImageView>(Resource.Id.swipe_node3);
			nodes[3] = v.FindViewById<ImageView>(Resource.Id.swipe_node4);
			nodes[4] = v.FindViewById<ImageView>(Resource.Id.swipe_node5);
			nodes[5] = v.FindViewById<ImageView>(Resource.Id.swipe_node6);
			nodes[6] = v.FindViewById<ImageView>(Resource.Id.swipe_node7);
			nodes[7] = v.FindViewById<ImageView>(Resource.Id.swipe_node8);
			nodes[8] = v.FindViewById<ImageView>(Resource.Id.swipe_node9);
			ResetSwipe();
		}


		public override bool OnTouchEvent(MotionEvent e)
		{
			OnTouch(e);
			// Returning true claims the gesture, so the view keeps receiving its Move and Up
			// events.
			return true;
		}

		public void OnTouch(MotionEvent me)
		{
			switch (me.Action)
			{
				case MotionEventActions.Down:
					isSwiping = true;
					break;

				case MotionEventActions.Up:
					// A tap or a single node produces no callback, but the state is reset either
					// way.
					if (swipecode.Count > 1)
					{
						while (OnSwipeComplete == null) System.Threading.Thread.Sleep(250);
						OnSwipeComplete(GetSwipeCode());
					}
					ResetSwipe();
					break;

				case MotionEventActions.Move:
					if (isSwiping)
					{
						var test = me.RawX + me.RawY;
						var node = GetTouchedView(me.RawX, me.RawY);
						if (node != null)
						{
							if (Boolean.Parse(Settings.Instance.LoginIconsLight))
							{
								node.SetImageResource(Resource.Drawable.ActiveSwipeNodeLight);
							}
							else
							{
								node.SetImageResource(Resource.Drawable.ActiveSwipeNode);
							}
						}
					}
					break;

			}
		}

		/// <summary>
		/// Returns the first node containing the point only when that node is newly visited.
		/// Re-entering a visited node returns null, so the node is neither added again nor redrawn.
		/// </summary>
		ImageView GetTouchedView(float x, float y)
		{
			for (int i = 0; i < nodes.Count(); i++)
			{
				if (DidTouchConnect(nodes[i], x, y))
				{
					if (swipecode.Contains(i + 1))
					{
						return null;
					}
					else
					{
						swipecode.Add(i + 1);
						return nodes[i];
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Bounds are inclusive and in screen coordinates to match RawX and RawY. For example, an
		/// 80 by 80 node at (100, 400) accepts x from 100 to 180 and y from 400 to 480.
		/// </summary>
		bool DidTouchConnect(ImageView view, float x, float y)
		{
			int[] point = new int[2];
			view.GetLocationOnScreen(point);
			int viewXStart = point[0];
			int viewXEnd = viewXStart + view.Width;
			int viewYStart = point[1];
			int viewYEnd = viewYStart + view.Height;
			return (x >= viewXStart && x <= viewXEnd && y >= viewYStart && y <= viewYEnd);
		}
		/// <summary>
		/// For example, visits to nodes 1, 5 and 9 give "159".
		/// </summary>
		string GetSwipeCode()
		{
			StringBuilder sb = new StringBuilder();
			foreach (var i in swipecode)
				sb.Append(i);

			return sb.ToString();
		}

		public void ResetSwipe()
		{
			swipecode.Clear();
			isSwiping = false;
			foreach (ImageView view in nodes)
			{
				if (Boolean.Parse(Settings.Instance.LoginIconsLight))
				{
					view.SetImageResource(Resource.Drawable.SwipeNodeLight);
				}
				else
				{
					view.SetImageResource(Resource.Drawable.SwipeNode);
				}
			}
		}
	}
}
