/*
 * Bitmap utilities for profile pictures. GetCircleBitmap draws a source into a new square bitmap
 * clipped to a circle, with an optional ring, using Porter-Duff transfer modes, and disposes the
 * source. JgImageView calls it when its Circle flag is set. Blur returns a blurred copy of a
 * bitmap using RenderScript's intrinsic blur and does not alter or dispose the original.
 */
using Android.Graphics;
using Android.Renderscripts;
using Android.Content;

namespace VELDAZA.Mobile.Droid.Extensions
{
    public static class BitmapHelper
    {
        public static Bitmap GetCircleBitmap(Bitmap bitmap, int border)
        {
            if (bitmap == null) return null;

            // The output is a square of the source width; the source rect below takes the top
            // width-by-width square of the picture.
            var output = Bitmap.CreateBitmap(bitmap.Width, bitmap.Width, Bitmap.Config.Argb8888);
            var canvas = new Canvas(output);

            var outerRect = new Rect(0, 0, bitmap.Width, bitmap.Width);
            var innerRect = outerRect;
            var outerRectF = new RectF(outerRect);

            var paint = new Paint
            {
                AntiAlias = true,
                Color = Color.White
            };

            // Clears the output to fully transparent so the corners outside the circle stay
            // see-through.
            canvas.DrawARGB(0, 0, 0, 0);

            if (border > 0)
            {
                // The border is in pixels on each side. For example, width 100 and border 3 give
                // an inner rect of (3,3,97,97): a 94-pixel picture inside a 3-pixel ring.
                innerRect = new Rect(border, border, bitmap.Width - border, bitmap.Width - border);
                var innerRectF = new RectF(innerRect);
                var borderPaint = new Paint
                {
                    AntiAlias = true,
                    Color = Color.ParseColor("#f5f5f5")
                };

                //Draw the border oval
                canvas.DrawOval(innerRectF, borderPaint);

                //Draw the bitmap in the middle of the border oval
                borderPaint.SetXfermode(new PorterDuffXfermode(PorterDuff.Mode.SrcAtop));
                // SrcAtop draws the scaled picture only where the border oval already has pixels,
                // which clips the picture to the inner circle.
                canvas.DrawBitmap(bitmap, outerRect, innerRect, borderPaint);

                //Draw the border destination
                paint.SetXfermode(new PorterDuffXfermode(PorterDuff.Mode.DstAtop));
                // DstAtop keeps the picture already drawn, fills the white oval only where nothing
                // is drawn yet, and clears everything outside the outer oval. That leaves a white
                // ring between the two ovals.
                canvas.DrawOval(outerRectF, paint);

                // The source is disposed in both paths, so callers must not use the bitmap they
                // passed in.
                bitmap.Dispose();
                bitmap = null;

                return output;
            }

            canvas.DrawOval(outerRectF, paint);
            // SrcIn keeps only the part of the picture that falls inside the white oval. innerRect
            // still equals outerRect here, so the picture is not inset.
            paint.SetXfermode(new PorterDuffXfermode(PorterDuff.Mode.SrcIn));
            canvas.DrawBitmap(bitmap, outerRect, innerRect, paint);

            bitmap.Dispose();
            bitmap = null;

            return output;
        }

        public static Bitmap Blur(Context context, Bitmap original, float radius)
        {
            var bitmap = Bitmap.CreateBitmap(original.Width, original.Height, Bitmap.Config.Argb8888);

            // A RenderScript context is created on every call and destroyed before returning.
            var renderScript = RenderScript.Create(context);

            //Allocate memory for Renderscript to work with
            var input = Allocation.CreateFromBitmap(renderScript, original);
            var output = Allocation.CreateFromBitmap(renderScript, bitmap);

            //Load up an instance of the specific script that we want to use.
            var scriptIntrinsicBlur = ScriptIntrinsicBlur.Create(renderScript, Element.U8_4(renderScript));
            // U8_4 matches the four 8-bit channels of both Argb8888 allocations.
            scriptIntrinsicBlur.SetInput(input);

            //Set the blur radius
            scriptIntrinsicBlur.SetRadius(radius);

            //Start the ScriptIntrinisicBlur
            scriptIntrinsicBlur.ForEach(output);

            //copy the output to the blurred bitmap
            output.CopyTo(bitmap);

            // Releases the RenderScript context once the result has been copied into bitmap.
            renderScript.Destroy();

            return bitmap;
        }
    }
}
