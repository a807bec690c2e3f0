// Stand-in for the sports API server the app calls: answers every request EventsService makes, computed from a data file.
/*
 Data file (JSON, names case-insensitive, // comments allowed; default: data.json next to this assembly):
   countries:    [{ name, icon }]
   competitions: [{ id, name, title, icon, country (a country name), sport (default 1),
                    teams: [{ name, w, d, l, gf, ga, form ("WWDLW") }] }]
   events:       [{ id, comp, home, away, WHEN, tip, odds: [home, draw, away], score ("2:1"; none = not finished), comments? }]
   combos:       [{ id, name, type ("Sure" | "Risk"), featured, items: [{ event (id), tip? (event's), odds? (computed) }] }]
   news:         [{ id, title, description, link, image, WHEN }]
 WHEN is day (days from today, UTC) + time ("HH:mm" UTC), or an absolute date ("2026-12-14T18:00:00Z"), resolved per request.
 Tips: 1 X 2 1X X2 12 O2.5 U2.5 (any line) GG NG. Computed: IsCorrect (score vs tip), chances of any tip (Poisson model
 of the teams' goals per game), double chance, tip odds, table rank and points, form, combo date/forecast/state,
 analytics, news pages.
*/
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.Logging;

namespace SportsServer
{
    public static class SportsApi
    {
        public const int NewsPageSize = 5;

        private static readonly JsonSerializerOptions _json = new(JsonSerializerDefaults.Web)
        {
            Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping
        };
        private static int _inFlight;

        /// <summary>Requests currently being handled, across all started servers.</summary>
        public static int InFlight => Volatile.Read(ref _inFlight);

        public static WebApplication Start(string dataFile = null, string url = "http://127.0.0.1:0")
        {
            if (!new Uri(url).IsLoopback)
            {
                throw new ArgumentException("The sports server listens on loopback only.", nameof(url));
            }
            var folder = Path.GetDirectoryName(typeof(SportsApi).Assembly.Location);
            var data = SportsData.Load(dataFile ?? Path.Combine(folder, "data.json"));
            var builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions { ContentRootPath = folder });
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls(url);
            var app = builder.Build();
            app.Use(async (context, next) =>
            {
                Interlocked.Increment(ref _inFlight);
                try
                {
                    // EventsService joins ".../api/" and "/v2/..." so paths arrive as "/api//v2/...".
                    context.Request.Path = new PathString(Regex.Replace(context.Request.Path.Value ?? "/", "/{2,}", "/"));
                    await next();
                }
                finally
                {
                    Interlocked.Decrement(ref _inFlight);
                }
            });
            app.UseRouting();
            Map(app, data);
            app.StartAsync().GetAwaiter().GetResult();
            return app;
        }

        /// <summary>The API root the app's base URL stands for, e.g. "http://127.0.0.1:12345/api/".</summary>
        public static string BaseUrl(WebApplication app) =>
            app.Urls.First().TrimEnd('/') + "/api/";

        private static void Map(IEndpointRouteBuilder app, SportsData data)
        {
            app.MapGet("/api/v2/event", (int? sportId, string date) =>
            {
                if (!TryDay(date, out var day))
                {
                    return Fail(400, "Invalid date.");
                }
                return Ok(data.Events
                    .Where(e => e.When.Date == day && (sportId == null || data.Competition(e.Comp)?.Sport == sportId))
                    .GroupBy(e => e.Comp).OrderBy(g => g.Key)
                    .Select(g =>
                    {
                        var c = data.Competition(g.Key);
                        return new
                        {
                            Id = g.Key, Date = day, CompetitionTitle = c?.Title, CompetitionName = c?.Name, CompetitionIcon = c?.Icon,
                            Events = g.OrderBy(e => e.When).ThenBy(e => e.Id).Select(e => Item(data, e)).ToList()
                        };
                    })
                    .ToList());
            });

            app.MapGet("/api/v2/event/{id:int}", (int id) =>
                data.Event(id) is { } e ? Ok(Details(data, e)) : Fail(404, "Event not found."));

            app.MapGet("/api/v2/event/get/{competitionId:int}", (int competitionId) =>
            {
                if (data.Competition(competitionId) is not { } c)
                {
                    return Fail(404, "Competition not found.");
                }
                return Ok(data.Events.Where(e => e.Comp == competitionId).GroupBy(e => e.When.Date).OrderBy(g => g.Key)
                    .Select(g => new
                    {
                        CompetitionIcon = c.Icon, CompetitionName = c.Name, Date = g.Key,
                        Events = g.OrderBy(e => e.When).ThenBy(e => e.Id).Select(e => Item(data, e)).ToList()
                    })
                    .ToList());
            });

            app.MapGet("/api/v2/event/analytic", () => Ok(data.Events
                .Select(e => (Day: e.When.Date, Correct: Football.Judge(e.Tip, e.Goals)))
                .Where(x => x.Correct != -1).GroupBy(x => x.Day).OrderBy(g => g.Key)
                .Select(g => (Day: g.Key, Correct: g.Count(x => x.Correct == 1), Total: g.Count()))
                .Select(x => new
                {
                    Date = x.Day, x.Correct, Incorrect = x.Total - x.Correct, x.Total,
                    CorrectPercentage = Math.Round(100.0 * x.Correct / x.Total, 2),
                    IncorrectPercentage = Math.Round(100.0 * (x.Total - x.Correct) / x.Total, 2)
                })
                .ToList()));

            app.MapGet("/api/combo", (string date, string comboType) =>
            {
                var type = comboType?.Trim().ToLowerInvariant() switch { "0" or "sure" => "Sure", "1" or "risk" => "Risk", _ => null };
                if (type == null)
                {
                    return Fail(400, "Invalid combo type.");
                }
                var all = string.IsNullOrWhiteSpace(date);
                if (!TryDay(date, out var day) && !all)
                {
                    return Fail(400, "Invalid date.");
                }
                return Ok(data.Combos.Where(c => string.Equals(c.Type, type, StringComparison.OrdinalIgnoreCase))
                    .Select(c => ComboOf(data, c)).Where(c => all || c.Date.Date == day)
                    .OrderByDescending(c => c.Date).ThenBy(c => c.Id).ToList());
            });

            app.MapGet("/api/competition", () => Ok(data.Countries
                .Select(country => new
                {
                    CountryName = country.Name, CountryIcon = country.Icon,
                    Leagues = data.Competitions.Where(c => c.Country == country.Name).Select(c => new { c.Id, c.Name }).ToList()
                })
                .Where(x => x.Leagues.Count > 0).ToList()));

            app.MapGet("/api/news", (int? page) =>
            {
                var number = Math.Max(page ?? 1, 1);
                var news = data.News.OrderByDescending(n => n.When).ThenByDescending(n => n.Id).ToList();
                return Ok(new
                {
                    PageCount = (news.Count + NewsPageSize - 1) / NewsPageSize, PageNumber = number,
                    PageSize = NewsPageSize, TotalItemCount = news.Count,
                    Items = news.Skip((number - 1) * NewsPageSize).Take(NewsPageSize).Select(n => new
                    {
                        n.Id, n.Title, n.Description, ImageLink = n.Image, n.Link, PublishedDate = n.When,
                        GUID = new Guid(n.Id, 0, 0, new byte[8]).ToString()
                    }).ToList()
                });
            });
        }

        private static object Item(SportsData data, Match e) => new
        {
            e.Id, HomeTeam = e.Home, AwayTeam = e.Away, Prediction = e.Tip, PredictionOdds = data.Odds(e, e.Tip),
            Date = e.When, IsCorrect = Football.Judge(e.Tip, e.Goals),
            HomeGoals = Goal(e.Goals?.Home), AwayGoals = Goal(e.Goals?.Away)
        };

        private static object Details(SportsData data, Match e)
        {
            var c = data.Competition(e.Comp);
            var (home, homeRank) = data.Standing(e, e.Home);
            var (away, awayRank) = data.Standing(e, e.Away);
            home ??= new Team();
            away ??= new Team();
            var (homeGoals, awayGoals) = data.Expected(e);
            var doubleChance = new[] { "1X", "X2", "12" }.MaxBy(t => data.Chance(e, t));
            string Percent(string tip) => Math.Round(data.Chance(e, tip)).ToString(CultureInfo.InvariantCulture) + "%";
            string Rank(int n) => n == 0 ? "-" : n + (n % 100 is 11 or 12 or 13 ? "th" : (n % 10) switch { 1 => "st", 2 => "nd", 3 => "rd", _ => "th" });
            string Streak(Team t, string side) => $"{side} won {t.Form.Count(f => f == 'W')} of the last {t.Form.Length} matches.";
            return new
            {
                e.Id, CompetitionTitle = c?.Title, CompetitionName = c?.Name, CompetitionIcon = c?.Icon,
                HomeTeam = e.Home, AwayTeam = e.Away,
                Description = $"{c?.Name}: {e.Home} ({Rank(homeRank)}) host {e.Away} ({Rank(awayRank)}).",
                Prediction = e.Tip, PredictionOdds = data.Odds(e, e.Tip), PredictionProbability = data.Chance(e, e.Tip),
                HomeProbability = data.Chance(e, "1"), DrawProbability = data.Chance(e, "X"), AwayProbability = data.Chance(e, "2"),
                Date = e.When, IsCorrect = Football.Judge(e.Tip, e.Goals), EndResult = Score(e.Goals),
                HomeGoals = Goal(e.Goals?.Home), AwayGoals = Goal(e.Goals?.Away),
                PredictionDoubleChance = doubleChance, PredictionProbabilityDoubleChance = data.Chance(e, doubleChance),
                IsCorrectDoubleChance = Football.Judge(doubleChance, e.Goals), PredictionDoubleChanceOdds = data.Odds(e, doubleChance),
                HomeOdds = data.Odds(e, "1"), DrawOdds = data.Odds(e, "X"), AwayOdds = data.Odds(e, "2"),
                AverageGoals = (homeGoals + awayGoals).ToString("0.00", CultureInfo.InvariantCulture),
                BTTSPecentage = Percent("GG"), OverOneAndHalfPecentage = Percent("O1.5"),
                OverTwoAndHalfPecentage = Percent("O2.5"), OverThreeAndHalfPecentage = Percent("O3.5"),
                HomeTableRanking = Rank(homeRank), AwayTableRanking = Rank(awayRank),
                HomeTablePoints = home.Points, AwayTablePoints = away.Points,
                HomeForm = home.FormPercent, AwayForm = away.FormPercent,
                HomePerformance = home.Form, AwayPerformance = away.Form,
                Comments = e.Comments ?? new[] { Streak(home, e.Home), Streak(away, e.Away) }.ToList(),
                HomeWinMatches = home.W, HomeDrawMatches = home.D, HomeLostMatches = home.L,
                HomeGoalsScoredMatches = home.Gf, HomeGoalsConcededMatches = home.Ga,
                AwayWinMatches = away.W, AwayDrawMatches = away.D, AwayLostMatches = away.L,
                AwayGoalsScoredMatches = away.Gf, AwayGoalsConcededMatches = away.Ga
            };
        }

        private record ComboItem(int Id, string Title, string CompetitionIcon, string HomeTeam, string AwayTeam,
            string HomeGoals, string AwayGoals, string Tip, double TipForecast, string League, int IsCorrect,
            string EndResult, DateTime Date);

        private record ComboView(int Id, string Name, double Forecast, DateTime Date, int State, bool Featured,
            List<ComboItem> Events);

        private static ComboView ComboOf(SportsData data, Combo combo)
        {
            var items = combo.Items.Select(p => (Pick: p, Match: data.Event(p.Event))).Where(x => x.Match != null).Select(x =>
            {
                var (e, tip, g) = (x.Match, x.Pick.Tip ?? x.Match.Tip, x.Match.Goals);
                var c = data.Competition(e.Comp);
                return new ComboItem(e.Id, $"{e.Home} - {e.Away}", c?.Icon, e.Home, e.Away,
                    Goal(g?.Home), Goal(g?.Away), tip, x.Pick.Odds ?? data.Odds(e, tip),
                    c?.Name, Football.Judge(tip, g), Score(g), e.When);
            }).OrderBy(i => i.Date).ToList();
            var state = items.Any(i => i.IsCorrect == 0) ? 0 : items.All(i => i.IsCorrect == 1) ? 1 : -1;
            return new ComboView(combo.Id, combo.Name, Math.Round(items.Aggregate(1.0, (p, i) => p * i.TipForecast), 2),
                items.Count > 0 ? items[0].Date : DateTime.UtcNow.Date, state, combo.Featured, items);
        }

        private static string Goal(int? goals) => goals?.ToString() ?? string.Empty;

        private static string Score((int Home, int Away)? g) => g == null ? string.Empty : $"{g.Value.Home}:{g.Value.Away}";

        private static bool TryDay(string text, out DateTime day) => DateTime.TryParseExact(text, "yyyy-MM-dd",
            CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out day);

        private static IResult Ok(object result) => Results.Json(new { message = "Request successful.", result }, _json, statusCode: 200);

        private static IResult Fail(int status, string message) =>
            Results.Json(new { message, result = (object)null }, _json, statusCode: status);
    }
}
