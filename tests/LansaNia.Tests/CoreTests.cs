using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using LansaNia.Core.Converters;
using LansaNia.Core.InAppPurchases;
using LansaNia.Core.Models.Events;
using LansaNia.Core.ViewModels.Combos;
using LansaNia.Core.ViewModels.Leagues;
using LansaNia.Core.ViewModels.Main;
using LansaNia.Core.ViewModels.Matches;
using LansaNia.Core.ViewModels.News;
using MvvmCross;
using MvvmCross.Converters;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Plugin.InAppBilling;
using Xamarin.Essentials;
using Xunit;

namespace LansaNia.Tests
{
    /// <summary>
    /// The Core's jobs through App.Initialize's registrations, the real EventsService and RestClient,
    /// and the stub server with the tests' data.
    /// </summary>
    public class CoreTests
    {
        private static T Load<T>(string name = null, string value = null) where T : IMvxViewModel
        {
            var bundle = new MvxBundle();
            if (name != null)
            {
                bundle.Data.Add(name, value);
            }
            return (T)MvxViewModelLoader.Load(new MvxViewModelRequest(typeof(T), bundle));
        }

        private static Task Navigate<T>(string parameter) where T : IMvxViewModel<string> =>
            Mvx.IoCProvider.Resolve<IMvxNavigationService>().Navigate<T, string>(parameter);

        [Fact]
        public async Task DayList_MadeFromRequestWithDate_GroupsTheDaysEventsByCompetition()
        {
            using var app = new CoreApp();
            bool? empty = null;
            var day = Load<RecyclerViewModel>("date", DateTime.Now.ToString());
            day.Interaction.Requested += (sender, e) => empty = e.Value;
            await CoreApp.Until(() => empty != null);
            Assert.False(empty);
            Assert.False(day.IsRefreshing);
            Assert.Equal(new[] { "LaLiga", "Serie A" }, day.EventList.Select(g => g.CompetitionName).OrderBy(n => n));
            Assert.Equal("Real Madrid", day.EventList.Single(g => g.CompetitionName == "LaLiga").Events.Single().HomeTeam);
        }

        [Fact]
        public async Task Calendar_LoadDataAndGetData_ShowTheChosenDays()
        {
            using var app = new CoreApp();
            var empties = new List<bool>();
            var calendar = Load<RecyclerCalendarViewModel>();
            calendar.Interaction.Requested += (sender, e) => empties.Add(e.Value);
            await calendar.LoadData(DateTime.Today.AddDays(1).ToString("yyyy-MM-dd"));
            Assert.Empty(calendar.EventList);
            calendar.GetData(DateTime.Today.AddDays(-1));
            await CoreApp.Until(() => calendar.EventList.Count == 1);
            Assert.Equal(2, calendar.EventList[0].Events.Count());
            Assert.Equal(new[] { true, false }, empties);
        }

        [Fact]
        public async Task MatchDetails_PublishesItsEventToFactsAndPredictionsUntilTheyAreDestroyed()
        {
            using var app = new CoreApp();
            var facts = Load<MatchDetailsFactsViewModel>();
            var predictions = Load<MatchDetailsPredictionsViewModel>();
            await Navigate<MatchDetailsViewModel>("11");
            var details = (MatchDetailsViewModel)app.Shown.Single();
            await details.InitializeTask.TaskCompleted;
            Assert.Equal("Sevilla", details.Event.AwayTeam);
            Assert.Equal("2:0", details.Event.EndResultFormatted);
            Assert.Same(details.Event, facts.Event);
            Assert.Same(details.Event, predictions.Event);

            facts.ViewDestroy();
            await Navigate<MatchDetailsViewModel>("12");
            await app.Shown.Last().InitializeTask.TaskCompleted;
            Assert.Equal(11, facts.Event.Id);
            Assert.Equal(12, predictions.Event.Id);
        }

        [Fact]
        public async Task Combos_ByType_UnpaidUserOpensOnlyFeaturedCombosAndTheirMatches()
        {
            using var app = new CoreApp();
            var sure = Load<ComboListViewModel>("comboType", "0");
            var risk = Load<ComboListViewModel>("comboType", "1");
            await CoreApp.Until(() => sure.ComboList != null && risk.ComboList != null);
            Assert.True(sure.ProBoughtVisible);
            Assert.Equal("Long shot", risk.ComboList.Single().Name);
            var featured = sure.ComboList.Single(c => c.Name == "Safe one");
            var hidden = sure.ComboList.Single(c => c.Name == "Hidden one");
            Assert.True(featured.ComboVisible);
            Assert.False(hidden.ComboVisible);

            var flashed = false;
            sure.ProBoughtinteraction.Requested += (sender, e) => flashed = e.Value;
            await sure.ItemClickCommand.ExecuteAsync(hidden);
            Assert.True(flashed);
            Assert.Empty(app.Shown);

            await sure.ItemClickCommand.ExecuteAsync(featured);
            var matches = (ComboListItemViewModel)app.Shown.Single();
            Assert.Equal(new[] { 11, 13 }, matches.Events.Select(e => e.Id).OrderBy(i => i));
            Assert.Equal("WON", matches.Events.First().StatusText);
        }

        [Fact]
        public async Task CombosGate_NoStaysYesOpensCombosAndAVideoWithinADayAsksNothing()
        {
            using var app = new CoreApp();
            var menu = Load<BottomMenuViewModel>();
            var declined = menu.NavigateToCombo();
            Assert.Equal("To unlock 'Combos' you need to watch one video. Continue?", UserDialogs.Showing.Message);
            UserDialogs.Showing.Answer(false);
            await declined;
            Assert.Empty(app.Shown);

            var accepted = menu.NavigateToCombo();
            UserDialogs.Showing.Answer(true);
            await accepted;
            Assert.IsType<CombosViewModel>(app.Shown.Single());

            Preferences.Set("combo_opened", DateTime.UtcNow.AddHours(-23));
            await menu.NavigateToCombo();
            Assert.Null(UserDialogs.Showing);
            Assert.Equal(2, app.Shown.Count);
        }

        [Fact]
        public async Task Subscription_FreeUntilTheStoreKnowsAPurchase_AndBuyingStaysUnpaid()
        {
            using var app = new CoreApp();
            var free = Load<ComboSubscriptionsViewModel>();
            await free.InitializeTask.TaskCompleted;
            Assert.Equal("Account Type: Free", free.AccountType);
            Assert.True(free.BuyOptionVisible);
            Assert.Equal("Product sku not available", await InAppPurchasesManager.MakePurchase());
            Assert.False(await InAppPurchasesManager.WasItemPurchased());

            var store = new InAppBillingImplementation();
            store.Purchases.Add(new InAppBillingPurchase { ProductId = "subs_1_month", State = PurchaseState.Purchased, PurchaseToken = "token" });
            CrossInAppBilling.Current = store;
            try
            {
                var pro = Load<ComboSubscriptionsViewModel>();
                await pro.InitializeTask.TaskCompleted;
                Assert.Equal("Account Type: PRO", pro.AccountType);
                Assert.False(pro.BuyOptionVisible);
                Assert.True(store.Purchases.Single().IsAcknowledged);
            }
            finally
            {
                CrossInAppBilling.Current = new InAppBillingImplementation();
            }
        }

        [Fact]
        public async Task Leagues_CountriesWithLeagues_AndALeaguesEventsByDateOrEmpty()
        {
            using var app = new CoreApp();
            var leagues = Load<LeagueListViewModel>();
            await leagues.InitializeTask.TaskCompleted;
            Assert.Equal(new[] { "Italy", "Spain" }, leagues.LeagueList.Select(c => c.CountryName).OrderBy(n => n));
            var spain = leagues.LeagueList.Single(c => c.CountryName == "Spain").Leagues.ToList();

            await leagues.ItemClickCommand.ExecuteAsync(spain.Single(l => l.Name == "LaLiga"));
            var laliga = (LeagueEventsViewModel)app.Shown.Last();
            await laliga.InitializeTask.TaskCompleted;
            Assert.Equal(new[] { 2, 1 }, laliga.LeagueEvents.OrderBy(g => g.Date).Select(g => g.Events.Count));

            bool? empty = null;
            await leagues.ItemClickCommand.ExecuteAsync(spain.Single(l => l.Name == "Copa"));
            var copa = (LeagueEventsViewModel)app.Shown.Last();
            copa.Interaction.Requested += (sender, e) => empty = e.Value;
            await copa.InitializeTask.TaskCompleted;
            Assert.Empty(copa.LeagueEvents);
            Assert.True(empty);
        }

        [Fact]
        public async Task News_PagesAppend_RefreshStartsOver_DetailsReadMoreOpensTheLink()
        {
            using var app = new CoreApp();
            var news = Load<NewsViewModel>();
            await news.LoadNewsTask.TaskCompleted;
            Assert.Equal(5, news.News.Count);
            news.FetchNewsCommand.Execute(null);
            await news.FetchNewsTask.TaskCompleted;
            Assert.Equal("News six", news.News.Last().Title);
            news.RefreshNewsCommand.Execute(null);
            news.FetchNewsCommand.Execute(null);
            await news.LoadNewsTask.TaskCompleted;
            await news.FetchNewsTask.TaskCompleted;
            Assert.Equal(5, news.News.Count);

            await news.ItemClickCommand.ExecuteAsync(news.News[0]);
            var details = (NewsDetailsViewModel)app.Shown.Single();
            var opened = new List<string>();
            Platform.Outside += opened.Add;
            try
            {
                details.ReadMoreCommand.Execute(null);
            }
            finally
            {
                Platform.Outside -= opened.Add;
            }
            Assert.Equal("browser opened https://news.test/1", opened.Single());
        }

        [Fact]
        public async Task Stats_CountFinishedEventsPerDayAndHandThemToTheView()
        {
            using var app = new CoreApp();
            List<EventAnalytic> drawn = null;
            var stats = Load<StatsViewModel>();
            stats.Interaction.Requested += (sender, e) => drawn = e.Value;
            await stats.InitializeTask.TaskCompleted;
            Assert.Equal(new[] { (1, 1, 50.0), (1, 0, 100.0) }, stats.Analytic.Select(a => (a.Correct, a.Incorrect, a.CorrectPercentage)));
            Assert.Same(stats.Analytic, drawn);
        }

        [Fact]
        public void ColourConverters_SwitchAtTheirThresholds()
        {
            Color[] Convert(IMvxValueConverter converter, params object[] values) =>
                values.Select(v => (Color)converter.Convert(v, typeof(Color), null, CultureInfo.InvariantCulture)).ToArray();
            Assert.Equal(new[] { Color.Green, Color.Orange, Color.Red }, Convert(new EventOddsTextColorConverter(), 1.49, 1.5, 2.0));
            Assert.Equal(new[] { Color.Green, Color.Orange, Color.Red }, Convert(new EventBigOddsTextColorConverter(), 1.99, 2.0, 3.0));
            Assert.Equal(new[] { Color.Green, Color.Red, Color.White }, Convert(new EventPredictionTextColorConverter(), 1, 0, -1));
            Assert.Equal(new[] { Color.Green, Color.Red, Color.Orange }, Convert(new EventPeformanceTextColorConverter(), "W", "L", "D"));
            Assert.Equal(new[] { Color.Green, Color.Red, Color.Orange }, Convert(new PercentageTextColorConverter(), "70%", "40%", "41%"));
        }

        [Fact]
        public async Task ServerDown_DayListAndNewsStayEmptyWithoutAFault()
        {
            using var app = new CoreApp(serverUp: false);
            var day = Load<RecyclerViewModel>("date", DateTime.Now.ToString());
            await CoreApp.Until(() => !day.IsRefreshing);
            Assert.Null(day.EventList);

            var news = Load<NewsViewModel>();
            await news.LoadNewsTask.TaskCompleted;
            Assert.False(news.LoadNewsTask.IsFaulted);
            Assert.Empty(news.News);
            Assert.Contains(MvxLog.Errors, e => e.StartsWith("Api Call failed:"));
        }

        [Fact]
        public async Task UnknownEvent_LeavesDetailsEmptyAndPublishesNothing()
        {
            using var app = new CoreApp();
            var facts = Load<MatchDetailsFactsViewModel>();
            await Navigate<MatchDetailsViewModel>("999");
            var details = (MatchDetailsViewModel)app.Shown.Single();
            await details.InitializeTask.TaskCompleted;
            Assert.Null(details.Event);
            Assert.Null(facts.Event);
        }
    }
}
