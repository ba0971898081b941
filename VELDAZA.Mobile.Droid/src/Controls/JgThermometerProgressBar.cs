/*
 * Draws a grey track and a coloured fill whose width is Percent of the view's width. SetProgress
 * jumps to a value, and AnimateProgress moves there over one second. Both cancel a running
 * animation first.
 */
using System;
using Android.Animation;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace VELDAZA.Mobile.Droid.Controls
{
    /// <summary>
    /// A horizontal bar filled to Percent (0-100) of its width, that can animate up to a value.
    /// </summary>
    public class JgThermometerProgressBar : View
    {
        private readonly Paint _track = new Paint { Color = Color.LightGray };
        private readonly Paint _fill = new Paint { Color = Color.ParseColor("#ad29b6") };
        private ValueAnimator _animator;
        private float _percent;

        public JgThermometerProgressBar(Context context) : base(context)
        {
        }

        public JgThermometerProgressBar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected JgThermometerProgressBar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public float Percent
        {
            get { return _percent; }
            set
            {
                // Clamped to 0-100, so 150 becomes 100; Invalidate redraws the view with the new
                // fill.
                _percent = Math.Max(0f, Math.Min(100f, value));
                Invalidate();
            }
        }

        public bool IsAnimating
        {
            get { return _animator != null && _animator.IsRunning; }
        }

        public void SetProgress(float percent)
        {
            _animator?.Cancel();
            Percent = percent;
        }

        public void AnimateProgress(float percent)
        {
            _animator?.Cancel();
            // The animator counts in hundredths of a percent.
            _animator = ValueAnimator.OfInt((int)(_percent * 100), (int)(percent * 100));
            _animator.Duration = 1000;
            // Goes through Percent, so each frame is clamped and redrawn.
            _animator.Update += (sender, e) => Percent = int.Parse(e.Animation.AnimatedValue.ToString()) / 100f;
            _animator.Start();
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            canvas.DrawRect(0, 0, Width, Height, _track);
            // The fill is drawn over the track; a 200-pixel-wide view at 25 percent fills 50
            // pixels.
            canvas.DrawRect(0, 0, Width * _percent / 100f, Height, _fill);
        }
    }
}
