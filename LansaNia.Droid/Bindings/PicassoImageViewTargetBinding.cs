/*
 * Three MvvmCross target bindings turn a bound string into an image in an ImageView by loading it
 * with Picasso. Each has the same flow: cast the target to ImageView, cast the value to string,
 * then either load the URL or fall back to a bundled drawable when the string is null or empty.
 * They differ only in sizing: the full variant keeps Picasso's default size, the normal variant
 * fits the view, and the plain variant forces a fixed pixel size. Each nests its own callback type
 * with empty bodies.
 */
using Android.Net;
using Android.Widget;
using MvvmCross.Platforms.Android.Binding.Target;
using Square.Picasso;
using System;
using Uri = Android.Net.Uri;

namespace LansaNia.Droid.Bindings
{
    public class PicassoImageViewFullTargetBinding : MvxAndroidTargetBinding
    {
        /// <summary>
        /// The value must be a string or null; any other type makes the cast in SetValueImpl throw
        /// InvalidCastException.
        /// </summary>
        public override System.Type TargetType => typeof(string);

        public PicassoImageViewFullTargetBinding(object target) : base(target)
        {
        }

        /// <summary>
        /// Picasso calls OnSuccess or OnError when the URL load ends; both bodies are empty, so
        /// neither outcome changes the view beyond what Picasso itself draws.
        /// </summary>
        public class PicassoCallback : Java.Lang.Object, ICallback
        {
            private ImageView _imageView;

            public PicassoCallback(ImageView imageView)
            {
                _imageView = imageView;
            }

            public void OnError(Java.Lang.Exception p0)
            {
            }

            public void OnSuccess()
            {
            }
        }

        protected override void SetValueImpl(object target, object value)
        {
            ImageView imageView = (ImageView)target;

            string newImageUrl = (string)value;

            // Both null and "" take the fallback branch, so a cleared binding shows the logo
            // rather than the previous image.
            if (!string.IsNullOrEmpty(newImageUrl))
            {
                // No resize or fit is requested, so the decoded image keeps its source size and
                // the ImageView's own scale type decides how it is shown.
                Picasso.Get().Load(Uri.Parse(newImageUrl)).Into(imageView, new PicassoCallback(imageView));
            }
            else
            {
                Picasso.Get().Load(Resource.Drawable.lansania_logo_icon_2).Into(imageView);
            }
        }
    }

    public class PicassoImageViewNormalTargetBinding : MvxAndroidTargetBinding
    {
        public override System.Type TargetType => typeof(string);

        public PicassoImageViewNormalTargetBinding(object target) : base(target)
        {
        }

        public class PicassoCallback : Java.Lang.Object, ICallback
        {
            private ImageView _imageView;

            public PicassoCallback(ImageView imageView)
            {
                _imageView = imageView;
            }

            public void OnError(Java.Lang.Exception p0)
            {
            }

            public void OnSuccess()
            {
            }
        }

        protected override void SetValueImpl(object target, object value)
        {
            ImageView imageView = (ImageView)target;

            string newImageUrl = (string)value;

            if (!string.IsNullOrEmpty(newImageUrl))
            {
                // Fit() makes Picasso wait until the ImageView has been measured and then resize
                // to its bounds, so the view needs a non-zero size for the load to complete.
                Picasso.Get().Load(Uri.Parse(newImageUrl)).Fit().Into(imageView, new PicassoCallback(imageView));
            }
            else
            {
                // The placeholder is loaded without Fit, unlike the URL branch.
                Picasso.Get().Load(Resource.Drawable.No_Image).Into(imageView);
            }
        }
    }

    public class PicassoImageViewTargetBinding : MvxAndroidTargetBinding
    {
        public override Type TargetType => typeof(string);

        public PicassoImageViewTargetBinding(object target) : base(target)
        {
        }

        public class PicassoCallback : Java.Lang.Object, ICallback
        {
            private ImageView _imageView;

            public PicassoCallback(ImageView imageView)
            {
                _imageView = imageView;
            }

            public void OnError(Java.Lang.Exception p0)
            {
            }

            public void OnSuccess()
            {
            }
        }

        protected override void SetValueImpl(object target, object value)
        {
            ImageView imageView = (ImageView)target;

            string newImageUrl = (string)value;

            if (!string.IsNullOrEmpty(newImageUrl))
            {
                // Resize works in pixels and ignores aspect ratio, so a 400x300 source is decoded
                // to exactly 100x60 and may appear stretched.
                Picasso.Get().Load(Uri.Parse(newImageUrl)).Resize(100, 60).Into(imageView, new PicassoCallback(imageView));
            }
            else
            {
                // The fallback uses a different size, 75x75, than the URL branch's 100x60.
                Picasso.Get().Load(Resource.Drawable.No_Image).Resize(75, 75).Into(imageView);
            }
        }
    }
}
