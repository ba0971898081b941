/*
 * Slides a view within a RelativeLayout by interpolating its left and right margins from start to
 * end values on each animation frame. The constructor records the current margins as the starts,
 * and end values default to zero until set.
 */
using Android.Views.Animations;
using Android.Views;
using Android.Widget;

namespace VELDAZA.Mobile.Droid.Views
{
	public class LoginAnimation: Animation
	{
		View _view;
		RelativeLayout.LayoutParams _params;

		public LoginAnimation(View view)
		{
			_view = view;
			// The view must sit in a RelativeLayout, or this cast gives null and the next line
			// throws.
			_params = _view.LayoutParameters as RelativeLayout.LayoutParams;
			LeftMarginStart = _params.LeftMargin;
			RightMarginStart = _params.RightMargin;           
		}

		public int LeftMarginStart { get; set; }
		public int LeftMarginEnd { get; set; }

		public int RightMarginStart { get; set; }
		public int RightMarginEnd { get; set; }

		protected override void ApplyTransformation(float interpolatedTime, Transformation t)
		{
			base.ApplyTransformation(interpolatedTime, t);

			// Start 0, end 100 and time 0.5 give 50; the cast truncates any fraction.
			int leftMargin = LeftMarginStart +
			                 (int)((LeftMarginEnd - LeftMarginStart) * interpolatedTime);
			_params.LeftMargin = leftMargin;

			int rightMargin = RightMarginStart +
			                  (int)((RightMarginEnd - RightMarginStart) * interpolatedTime);
			_params.RightMargin = rightMargin;

			// Reassigning the parameters makes the layout apply the new margins.
			_view.LayoutParameters = _params;
		}
	}
}
