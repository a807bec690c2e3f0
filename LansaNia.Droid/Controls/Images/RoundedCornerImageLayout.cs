/*
 * Clips this frame's children to a rounded rectangle. Init converts the fixed corner radius from
 * dp to pixels once, when the view is built. DispatchDraw then wraps each child draw pass in that
 * clip and restores the canvas afterwards.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace LansaNia.Droid.Controls.Images
{
    public class RoundedCornerImageLayout : FrameLayout
    {
        /// <summary>
        /// Corner radius in dp. Init converts it per device.
        /// </summary>
        private static float CORNER_RADIUS = 30f;

        private float cornerRadius;

        public RoundedCornerImageLayout(Context context) : base(context)
        {
            Init(context, null, 0);
        }

        public RoundedCornerImageLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init(context, attrs, 0);
        }

        public RoundedCornerImageLayout(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Init(context, attrs, defStyle);
        }

        void Init(Context context, IAttributeSet attrs, int defStyle)
        {
            var metrics = context.Resources.DisplayMetrics;
            // For example, 30 dp on a screen with density 2.0 gives a radius of 60 px.
            cornerRadius = TypedValue.ApplyDimension(ComplexUnitType.Dip, CORNER_RADIUS, metrics);
            // The view draws on a software layer, so the path clip is drawn by the software canvas
            // and not by the hardware pipeline.
            SetLayerType(LayerType.Software, null);
        }

        protected override void DispatchDraw(Canvas canvas)
        {
            // RestoreToCount uses this save count to remove the clip, so it does not carry over
            // into drawing that comes after the children.
            int save = canvas.Save();
            var path = new Path();
            // The path covers the whole canvas, with the same radius on the x and y axes of each
            // corner.
            path.AddRoundRect(new RectF(0, 0, canvas.Width, canvas.Height), cornerRadius, cornerRadius, Path.Direction.Cw);
            canvas.ClipPath(path, Region.Op.Intersect);
            canvas.ClipPath(path);
            base.DispatchDraw(canvas);
            canvas.RestoreToCount(save);
        }
    }
}
