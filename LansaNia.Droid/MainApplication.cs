using System;
using Android.App;
using Android.Runtime;
using MvvmCross.Droid.Support.V7.AppCompat;
using LansaNia.Core;

namespace LansaNia.Droid
{
    /// <summary>
    /// The manifest's application: sets MvvmCross up through Setup when the app starts.
    /// </summary>
    [Application(Name = "lansania.droid.mainapplication")]
    public class MainApplication : MvxAppCompatApplication<Setup, App>
    {
        public MainApplication(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
