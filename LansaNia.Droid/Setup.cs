/*
 * Configures MvvmCross for the Android app: after each base fill, it adds every non-abstract
 * IMvxValueConverter type in the Core assembly and three named custom bindings for ImageView.
 */
using System;
using System.Linq;
using Android.Widget;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Converters;
using MvvmCross.Droid.Support.V7.AppCompat;
using LansaNia.Core;
using LansaNia.Droid.Bindings;

namespace LansaNia.Droid
{
    public class Setup : MvxAppCompatSetup<App>
    {
        /// <summary>
        /// The Core's converters go by their class name less "Converter", as the layouts name them.
        /// </summary>
        protected override void FillValueConverters(IMvxValueConverterRegistry registry)
        {
            base.FillValueConverters(registry);
            // IsAbstract is also true for interfaces, so IMvxValueConverter itself is skipped;
            // each match needs a public parameterless constructor or CreateInstance throws.
            foreach (var type in typeof(App).Assembly.GetTypes().Where(t => typeof(IMvxValueConverter).IsAssignableFrom(t) && !t.IsAbstract))
            {
                // Replace strips every "Converter", so DateConverter registers as "Date"; a later
                // type with the same name overwrites an earlier one or a built-in.
                registry.AddOrOverwrite(type.Name.Replace("Converter", string.Empty), (IMvxValueConverter)Activator.CreateInstance(type));
            }
        }

        protected override void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
        {
            base.FillTargetFactories(registry);
            registry.RegisterCustomBindingFactory<ImageView>("PicassoImage", view => new PicassoImageViewTargetBinding(view));
            registry.RegisterCustomBindingFactory<ImageView>("PicassoImageFull", view => new PicassoImageViewFullTargetBinding(view));
            registry.RegisterCustomBindingFactory<ImageView>("PicassoImageNormal", view => new PicassoImageViewNormalTargetBinding(view));
        }
    }
}
