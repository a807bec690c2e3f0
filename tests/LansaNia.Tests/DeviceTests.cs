/*
 * These xUnit tests drive the app end to end through a Phone stub, one job per test, and check its
 * screens. Phone.Start opens the app and returns the first screen as text. Each later Phone.Do
 * sends one user gesture ("tap", "row", "tab", "back", and so on) and returns the screen text that
 * follows, including "phone:" lines for side effects such as ad requests, analytics, intents and
 * animations. Every test must call Start before Do. Two tests change static state shared with
 * other tests: network access, and the in-app billing instance, which the pro-user test swaps and
 * then resets.
 */
using System;
using System.IO;
using System.Linq;
using Device;
using Plugin.InAppBilling;
using Xamarin.Essentials;
using Xunit;

namespace LansaNia.Tests
{
    /// <summary>
    /// Each job driven through the phone as a user would, on the stub server with the tests' data.
    /// </summary>
    public class DeviceTests
    {
        /// <summary>
        /// Uppercased "dd MMM" in the current culture, for example "05 MAR". Day tabs and league
        /// headers show dates in this form.
        /// </summary>
        private static string Today => DateTime.Today.ToString("dd MMM").ToUpper();

        /// <summary>
        /// Each test gets its own Phone on the shared test data, and its using declaration disposes
        /// it when the test ends.
        /// </summary>
        private static Phone Phone() => new Phone(CoreApp.TestData);

        [Fact]
        public void Start_ShowsTheToolbarMenusAndTheWeekWithTodaySelected()
        {
            using var phone = Phone();
            var screen = phone.Start();
            Assert.Contains("toolbar [menu] LansaNia", screen);
            Assert.Contains("bottom menu: *Matches | Stats | Combos | News | Leagues", screen);
            // Takes the single "tab_layout:" line and splits it into day tabs. There are seven,
            // and index 3 is the middle one, marked with '*' as selected. The other tests treat 2
            // as yesterday and 6 as the calendar.
            var tabs = screen.Split('\n').Single(l => l.StartsWith("tab_layout:")).Split(" | ");
            Assert.Equal(7, tabs.Length);
            Assert.Equal("*TODAY " + Today, tabs[3]);
            Assert.Contains("Real Madrid | Sevilla", screen);
            Assert.Contains("phone: analytics: Open Match List", screen);
            Assert.Contains("phone: ad request: banner adView (no fill)", screen);
            // Opening the drawer must list the side-menu entries in this exact order.
            Assert.Contains("side menu: Subscription | Share | Rate us | FAQ | Terms | Contact us", phone.Do("drawer"));
            Assert.Empty(phone.Crashes);
        }

        [Fact]
        public void DayTabs_ShowADaysMatchesByCompetition_TheEmptyText_AndRefresh()
        {
            using var phone = Phone();
            phone.Start();
            // Tab 2 is the day before the selected tab, where the test data's finished match sits
            // under its competition header.
            var yesterday = phone.Do("tab tab_layout 2");
            Assert.Contains("== image https://img.test/laliga.png | LaLiga", yesterday);
            Assert.Contains("FT | Sevilla | Real Madrid | 0 | 1 | 1 | 3.10 (red) | image drawable/outline_remove_24", yesterday);
            // Two days back has no events, so the list shows a "No events" row at index 1 instead
            // of the empty text.
            Assert.Contains("[1] No events", phone.Do("tab tab_layout 1"));
            Assert.Contains("emptyText: No matches", phone.Do("tab tab_layout 4"));
            var refreshed = phone.Do("refresh");
            Assert.Contains("emptyText: No matches", refreshed);
            // After a refresh the spinner must have stopped, so no "refreshing" marker is left on
            // screen.
            Assert.DoesNotContain("refreshing", refreshed);
            Assert.Empty(phone.Crashes);
        }

        [Fact]
        public void Calendar_PickedDateShowsItsMatches_AndTheTabTogglesTheCalendar()
        {
            using var phone = Phone();
            phone.Start();
            // The last tab opens a calendar that starts on today's date in ISO form.
            Assert.Contains("fragment_calendarview: calendar " + DateTime.Today.ToString("yyyy-MM-dd"), phone.Do("tab tab_layout 6"));
            var picked = phone.Do("date " + DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd"));
            // Picking a date closes the calendar and lists that day's matches. Tapping the same
            // tab again shows the calendar once more.
            Assert.DoesNotContain("fragment_calendarview: calendar", picked);
            Assert.Contains("Sevilla | Real Madrid", picked);
            Assert.Contains("fragment_calendarview", phone.Do("tab tab_layout 6"));
        }

        [Fact]
        public void MatchDetails_ShowsTheHeaderPredictionsAndStatistics()
        {
            using var phone = Phone();
            phone.Start();
            var predictions = phone.Do("row fragment_list 1");
            Assert.Contains("Real Madrid | 1:0 | Full Time | Sevilla", predictions);
            Assert.Contains("tab_layout: *PREDICTIONS | STATISTICS", predictions);
            Assert.Contains("PREDICTION | 1 (green) | 1.8 (orange)", predictions);
            // A regex is used because the home percentages are computed values, and only their
            // shape is fixed.
            Assert.Matches(@"HOME \| progress \d+% \| \d+\.\d\d%", predictions);
            var statistics = phone.Do("tap STATISTICS");
            Assert.Contains("Last 5 Matches", statistics);
            Assert.Contains("Real Madrid | [W (green), W (green), D (orange), W (green), L (red)] | 66.67%", statistics);
            Assert.Contains("1st | Real Madrid | 13 | 10 | 2 | 1 | 30 | 10 | 20 | 32", statistics);
            // The first details screen must request no interstitial. Going back and opening the
            // row again must request one, so the interstitial comes only on a later opening.
            Assert.DoesNotContain("interstitial", predictions);
            phone.Do("back");
            Assert.Contains("phone: ad request: interstitial <admob-interstitial-unit-id> (no fill)", phone.Do("row fragment_list 1"));
        }

        [Fact]
        public void Stats_BarsPerFinishedDay_DayLabels_AndTheTappedBarsPercentage()
        {
            using var phone = Phone();
            phone.Start();
            var stats = phone.Do("tap Stats");
            // Each series line lists x position=count pairs for every finished day. The expected
            // text pins the exact output for the test data.
            Assert.Contains("WON #FF008000: 0.26=1 1.26=1", stats);
            Assert.Contains("LOST #FFFF0000: 0.74=1 1.74=0", stats);
            Assert.Contains("x axis: ", stats);
            // "bar" takes the series index first (0 is WON and 1 is LOST, in the order the chart
            // lists them), then the day index. Day 1 has one won match and no lost one, so its won
            // bar shows 100.00%.
            Assert.Contains("marker: 100.00%", phone.Do("bar 0 1"));
            // Day 0 has one won and one lost match, so its lost bar is 1 of 2, which is 50.00%.
            Assert.Contains("marker: 50.00%", phone.Do("bar 1 0"));
        }

        [Fact]
        public void Stats_DaysApartAndAcrossANewYear_KeepTheirOwnLabelsAndPercentages()
        {
            // Four finished matches on three days that cross a year end, with two matches on the
            // last day. The expected labels are one per day, in date order.
            var apart = Path.GetTempFileName();
            // Outcomes per the tip/score pairs: 30 Dec won (tip 1, 1:0); 2 Jan lost (tip 1, 0:1);
            // 1 Mar one lost (tip 2, 1:0) and one won (tip 1, 1:0).
            File.WriteAllText(apart, @"{ ""competitions"": [{ ""id"": 1, ""name"": ""LaLiga"" }], ""events"": [
                { ""id"": 1, ""comp"": 1, ""home"": ""A"", ""away"": ""B"", ""date"": ""2025-12-30T12:00:00Z"", ""tip"": ""1"", ""score"": ""1:0"" },
                { ""id"": 2, ""comp"": 1, ""home"": ""A"", ""away"": ""B"", ""date"": ""2026-01-02T12:00:00Z"", ""tip"": ""1"", ""score"": ""0:1"" },
                { ""id"": 3, ""comp"": 1, ""home"": ""A"", ""away"": ""B"", ""date"": ""2026-03-01T12:00:00Z"", ""tip"": ""2"", ""score"": ""1:0"" },
                { ""id"": 4, ""comp"": 1, ""home"": ""A"", ""away"": ""B"", ""date"": ""2026-03-01T15:00:00Z"", ""tip"": ""1"", ""score"": ""1:0"" }] }");
            using var phone = new Phone(apart);
            phone.Start();
            Assert.Contains("x axis: 30th Dec, 2nd Jan, 1st Mar\n", phone.Do("tap Stats"));
            // Lost bar of day 2 (1 Mar) is 1 lost out of 2, which is 50.00%.
            Assert.Contains("marker: 50.00%", phone.Do("bar 1 2"));
            // Lost bar of day 1 (2 Jan) is 1 lost out of 1, which is 100.00%.
            Assert.Contains("marker: 100.00%", phone.Do("bar 1 1"));
        }

        [Fact]
        public void Stats_WithNoFinishedMatch_ShowsTheEmptyChartWithoutACrash()
        {
            var noEvents = Path.GetTempFileName();
            // An empty JSON object gives no competitions and no events at all.
            File.WriteAllText(noEvents, "{}");
            using var phone = new Phone(noEvents);
            phone.Start();
            // Both series must still be drawn, each with no pairs.
            Assert.Contains("barChart1:\n  WON #FF008000:\n  LOST #FFFF0000:\n", phone.Do("tap Stats"));
            Assert.Contains("emptyText: No matches", phone.Do("tap Matches"));
            Assert.Empty(phone.Crashes);
        }

        [Fact]
        public void CombosGate_NoStaysOnTheScreen_YesOpensCombos()
        {
            using var phone = Phone();
            phone.Start();
            // Non-pro users must confirm a gate dialog before Combos opens.
            Assert.Contains("dialog: To unlock 'Combos' you need to watch one video. Continue? [YES] [NO]", phone.Do("tap Combos"));
            var declined = phone.Do("tap NO");
            Assert.DoesNotContain("dialog:", declined);
            Assert.Contains("tab_layout:", declined);
            phone.Do("tap Combos");
            // Saying YES must both open Combos and request a rewarded video ad.
            var combos = phone.Do("tap YES");
            Assert.Contains("SURE BETS", combos);
            Assert.Contains("phone: ad request: rewarded video", combos);
        }

        [Fact]
        public void Combos_FeaturedOpens_OthersFlashTheProLabel_RiskTabListsRiskBets()
        {
            using var phone = Phone();
            phone.Start();
            phone.Do("tap Combos");
            var combos = phone.Do("tap YES");
            var hidden = combos.Split('\n').Single(l => l.Contains("Hidden one"));
            // Reads the row number from the line's "[n]" prefix, for example "[3] Hidden one"
            // gives "3". Only one-digit row numbers are read correctly.
            var row = hidden.Trim().Substring(1, 1);
            // Tapping a locked combo for a free user does not open it. Instead it fades in the
            // no-pro label.
            Assert.Contains("phone: animation on noProLbl: alpha 0->1", phone.Do("row recyclerView " + row));
            // The second tab lists the risky combos.
            Assert.Contains("Long shot | ", phone.Do("tab tabs 1"));
        }

        [Fact]
        public void ComboMatches_ShowTheCombosEvents()
        {
            using var phone = Phone();
            phone.Start();
            phone.Do("tap Combos");
            var combos = phone.Do("tap YES");
            var row = combos.Split('\n').Single(l => l.Contains("Safe one")).Trim().Substring(1, 1);
            var matches = phone.Do("row recyclerView " + row);
            Assert.Contains("phone: analytics: Open Combo Matches", matches);
            Assert.Contains("Real Madrid - Sevilla | LaLiga | Real Madrid | 2 | Sevilla | 0 | 1 | 1.4 | 2:0", matches);
            // Back from combo matches returns to the Combos screen.
            Assert.Contains("SURE BETS", phone.Do("back"));
        }

        [Fact]
        public void Subscription_ShowsTheFreeAccount_AndBuyingStaysUnpaid()
        {
            using var phone = Phone();
            phone.Start();
            phone.Do("drawer");
            var subscription = phone.Do("tap Subscription");
            Assert.Contains("Account Type: Free", subscription);
            // The test billing store refuses this product, so the account must stay Free.
            var bought = phone.Do("tap BUY PRO");
            Assert.Contains("phone: billing: purchase of subs_1_month refused (ItemUnavailable)", bought);
            Assert.Contains("Account Type: Free", bought);
            // The purchase flag in preferences defaults to false and must remain false after the
            // refused purchase.
            Assert.False(Preferences.Get("item_purchased", false));
        }

        [Fact]
        public void Leagues_CountriesExpandToLeagues_ALeaguesMatchesByDateOrTheEmptyText()
        {
            using var phone = Phone();
            phone.Start();
            // Leagues starts with country rows. Row 0 is the country whose leagues the next steps
            // expand, and row 1 is another country.
            Assert.Contains("[1] == image drawable/lansania_logo_icon_2 | Italy", phone.Do("tap Leagues"));
            var spain = phone.Do("row recyclerView 0");
            Assert.Contains("[1] LaLiga", spain);
            Assert.Contains("[2] Copa", spain);
            // With row 0 expanded, its leagues take rows 1 and 2. The league at row 1 shows its
            // matches grouped under date headers for yesterday and today.
            var laliga = phone.Do("row recyclerView 1");
            Assert.Contains("LaLiga | " + DateTime.Today.AddDays(-1).ToString("dd MMM").ToUpper(), laliga);
            Assert.Contains("LaLiga | " + Today, laliga);
            // Going back collapses the list, so the country is expanded again before row 2, a
            // league with no matches, is tapped.
            phone.Do("back");
            phone.Do("row recyclerView 0");
            Assert.Contains("emptyText: No matches", phone.Do("row recyclerView 2"));
        }

        [Fact]
        public void News_PagesScrollRefreshDetailsAndReadMore()
        {
            using var phone = Phone();
            phone.Start();
            // The first page holds five items. Scrolling loads the next page, whose first item
            // sits at index 5.
            Assert.Contains("recyclerView: list of 5", phone.Do("tap News"));
            Assert.Contains("[5] image drawable/No_Image | News six", phone.Do("scroll"));
            var refreshed = phone.Do("refresh");
            // Refresh reloads only the first page.
            Assert.Contains("recyclerView: list of 5", refreshed);
            Assert.DoesNotContain("refreshing", refreshed);
            var details = phone.Do("row recyclerView 0");
            Assert.Contains("image https://img.test/n1.jpg", details);
            Assert.Contains("First.", details);
            Assert.Contains("phone: browser opened https://news.test/1", phone.Do("tap Read more"));
        }

        [Fact]
        public void SideMenu_SharesRatesOpensFaqAndTermsAndWritesAnEmail()
        {
            using var phone = Phone();
            phone.Start();
            // Opens the drawer before each tap, because every item tapped here is a side-menu
            // entry.
            string Pick(string item)
            {
                phone.Do("drawer");
                return phone.Do("tap " + item);
            }
            Assert.Contains("phone: share sheet \"Share LansaNia\" https://play.google.com/store/apps/details?id=com.lansania.lansania&hl=en", Pick("Share"));
            var rate = Pick("Rate us");
            // The store intent is refused in the stub, so rating falls back to the web page in the
            // browser.
            Assert.Contains("phone: intent refused: VIEW market://details?id=com.lansania.lansania", rate);
            Assert.Contains("phone: intent started: VIEW http://play.google.com/store/apps/details?id=com.lansania.lansania (browser)", rate);
            Assert.Contains("phone: browser opened https://help-desk.example/Home/Faq", Pick("FAQ"));
            Assert.Contains("phone: browser opened https://help-desk.example/Home/Terms", Pick("Terms"));
            Assert.Contains("phone: e-mail composer to admin@help-desk.example subject \"LansaNia Support\"", Pick("Contact us"));
        }

        [Fact]
        public void NoInternet_TheLabelFadesInAndOutAtStartAndOnLosingTheNetwork()
        {
            using var phone = Phone();
            // Network access is set to none before Start, so the label fades in at launch.
            Connectivity.SetNetworkAccess(NetworkAccess.None);
            // The label fades in over the first two seconds and out over the next two.
            const string fade = "phone: animation on noInternetLbl: alpha 0->1 0-2000 ms, then alpha 1->0 2000-4000 ms";
            Assert.Contains(fade, phone.Start());
            // Coming back online must not animate the label. Going offline again must replay the
            // same fade.
            Assert.DoesNotContain("noInternetLbl", phone.Do("online"));
            Assert.Contains(fade, phone.Do("offline"));
        }

        [Fact]
        public void Back_ClosesTheDrawer_GoesBackAScreen_AndTheToolbarArrowToo()
        {
            using var phone = Phone();
            phone.Start();
            phone.Do("drawer");
            var closed = phone.Do("back");
            // The first back only closes the drawer and stays on the match list.
            Assert.DoesNotContain("(drawer open)", closed);
            Assert.Contains("tab_layout:", closed);
            // On a details screen the toolbar shows a back arrow, and "up" returns to the match
            // list.
            Assert.Contains("toolbar [back]", phone.Do("row fragment_list 1"));
            Assert.Contains("*TODAY", phone.Do("up"));
            phone.Do("tap Stats");
            Assert.Contains("*TODAY", phone.Do("back"));
            // Back from the bottom-menu Stats screen returns to Matches. The next back leaves the
            // match list, and the one after that closes the app.
            Assert.DoesNotContain("tab_layout:", phone.Do("back"));
            Assert.Contains("(the app is closed)", phone.Do("back"));
        }

        [Fact]
        public void ProUser_GetsNoAdsAndNoGate_AndOpensEveryCombo()
        {
            // A store holding a purchased monthly subscription makes the user pro for this test.
            var store = new InAppBillingImplementation();
            store.Purchases.Add(new InAppBillingPurchase { ProductId = "subs_1_month", State = PurchaseState.Purchased, PurchaseToken = "token" });
            // The billing instance is static, so it is swapped here and reset in finally.
            // Otherwise later tests, such as the free-account subscription test, would see a pro
            // user.
            CrossInAppBilling.Current = store;
            try
            {
                using var phone = Phone();
                var start = phone.Start();
                Assert.Contains("phone: analytics: Open Match List", start);
                var combos = phone.Do("tap Combos");
                // Pro users skip the gate dialog, and their combos screen has no upgrade banner.
                Assert.DoesNotContain("dialog:", combos);
                Assert.DoesNotContain("BE PRO", combos);
                var row = combos.Split('\n').Single(l => l.Contains("Hidden one")).Trim().Substring(1, 1);
                var matches = phone.Do("row recyclerView " + row);
                Assert.Contains("Sevilla - Real Madrid", matches);
                // Joins every screen of the run so that one check proves no ad was requested
                // anywhere.
                Assert.DoesNotContain("ad request", start + combos + matches + phone.Do("tap Stats"));
            }
            finally
            {
                CrossInAppBilling.Current = new InAppBillingImplementation();
            }
        }

        [Fact]
        public void Images_ComeThroughThePicassoBindings_WithAPlaceholderWhenEmpty()
        {
            using var phone = Phone();
            var screen = phone.Start();
            Assert.Contains("== image https://img.test/laliga.png | LaLiga", screen);
            // A competition with no image URL gets the placeholder drawable.
            Assert.Contains("== image drawable/No_Image | Serie A", screen);
            phone.Do("tap Combos");
            // A combo row shows one competition image per event.
            Assert.Contains("MATCHES | WON | image drawable/outline_done_24 | [image https://img.test/laliga.png, image https://img.test/laliga.png]", phone.Do("tap YES"));
        }
    }
}
