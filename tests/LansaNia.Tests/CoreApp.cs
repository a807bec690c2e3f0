using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using LansaNia.Core;
using Microsoft.AspNetCore.Builder;
using MvvmCross.Core;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;
using SportsServer;
using Xamarin.Essentials;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace LansaNia.Tests
{
    /// <summary>
    /// The Core as the app sets it up (App.Initialize's registrations), on the stub server with the
    /// tests' data; shown view models are recorded instead of presented.
    /// </summary>
    public sealed class CoreApp : IDisposable
    {
        public static readonly string TestData = Path.Combine(AppContext.BaseDirectory, "testdata.json");

        private readonly WebApplication _server;

        public CoreApp(bool serverUp = true)
        {
            SynchronizationContext.SetSynchronizationContext(null);
            Preferences.Clear();
            _server = SportsApi.Start(TestData);
            Environment.SetEnvironmentVariable("LANSANIA_API_URL", SportsApi.BaseUrl(_server));
            if (!serverUp)
            {
                _server.StopAsync().GetAwaiter().GetResult();
            }
            new Setup(Shown).Initialize();
        }

        public List<IMvxViewModel> Shown { get; } = new List<IMvxViewModel>();

        public static async Task Until(Func<bool> condition)
        {
            for (var i = 0; i < 200 && !condition(); i++)
            {
                await Task.Delay(25);
            }
            Xunit.Assert.True(condition(), "timed out");
        }

        public void Dispose() => _server.StopAsync().GetAwaiter().GetResult();

        private class Setup : MvxSetup<App>, IMvxViewPresenter
        {
            private readonly List<IMvxViewModel> _shown;

            public Setup(List<IMvxViewModel> shown)
            {
                _shown = shown;
            }

            protected override IMvxViewPresenter CreateViewPresenter() => this;

            public void Show(MvxViewModelRequest request) => _shown.Add(MvxViewModelLoader.Load(request));
        }
    }
}
