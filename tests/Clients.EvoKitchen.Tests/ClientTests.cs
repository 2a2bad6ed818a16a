using Clients.EvoKitchen.Clients;
using Clients.EvoKitchen.Models;
using RestSharp;
using Serilog.Events;
using Stubs;
using Xunit;
using System;
using System.Linq;
using System.Net;

namespace Clients.EvoKitchen.Tests
{
    public class ClientTests
    {
        #region Jobs

        [Fact]
        public void PauseAndResume()
        {
            using var backend = new Backend();
            var control = new ControlClient(backend.Config(), backend.Logger);

            // The server sets the pause end 15 minutes ahead and rounds the time left up, so e.g.
            // 14.99 minutes left reads as 15 as long as the status call comes within the minute.
            Assert.Equal(HttpStatusCode.OK, control.Pause(15).StatusCode);
            Assert.Equal(15, control.GetStatus().Data.PausedFor);
            Assert.Equal(HttpStatusCode.OK, control.Resume().StatusCode);
            // Resume resets the pause end to default, which lies in the past, so the minutes left
            // read as 0.
            Assert.Equal(0, control.GetStatus().Data.PausedFor);
        }

        [Fact]
        public void BoostAndUnBoost()
        {
            using var backend = new Backend();
            var control = new ControlClient(backend.Config(), backend.Logger);

            Assert.Equal(HttpStatusCode.OK, control.Boost(10).StatusCode);
            // The same rounding up applies: 10 minutes less a few milliseconds reads as 10.
            Assert.Equal(10, control.GetStatus().Data.BoostedFor);
            Assert.Equal(HttpStatusCode.OK, control.UnBoost().StatusCode);
            Assert.Equal(0, control.GetStatus().Data.BoostedFor);
        }

        [Fact]
        public void GetStatusReadsTheRestaurant()
        {
            using var backend = new Backend("kitchen-7");

            var status = new ControlClient(backend.Config(), backend.Logger).GetStatus();

            Assert.Equal("kitchen-7", status.Data.Id);
        }

        [Fact]
        public void CheckConnectionLeavesTheClientOnItsServer()
        {
            // The two servers carry different ids so each answer shows which server it came from;
            // the later GetStatus must still reach "first".
            using var first = new Backend("first");
            using var second = new Backend("second");
            var control = new ControlClient(first.Config(), first.Logger);

            Assert.Equal("second", control.CheckConnection(second.Url).Data.Id);
            Assert.Equal("first", control.GetStatus().Data.Id);
        }

        [Fact]
        public void GetSettings()
        {
            // Passing false shows that the flag is really read from the response and not left at a
            // default.
            using var backend = new Backend("kitchen-9", false);

            var settings = new SettingsClient(backend.Config(), backend.Logger).GetSettings();

            Assert.Equal("kitchen-9", settings.Data.Id);
            Assert.False(settings.Data.UpdateMenuEnabled);
        }

        [Fact]
        public void SendPingCarriesTheToken()
        {
            using var backend = new Backend();

            new PingClient(backend.Config(), backend.Logger).SendPing();

            // Single also fails if the ping arrived twice; the base path "/" is cut off, leaving
            // "api/v1/plugins/ping".
            Assert.Equal(new AnsweredRequest("PATCH", "api/v1/plugins/ping", 200), Assert.Single(backend.Server.Requests));
        }

        [Fact]
        public void SendCategoriesAndItems()
        {
            using var backend = new Backend();
            var nomenclature = new NomenclatureClient(backend.Config(), backend.Logger);

            nomenclature.SendCategories("[{\"id\":\"c1\"},{\"id\":\"c2\"}]");
            nomenclature.SendItems("[{\"id\":\"i1\",\"category\":\"c1\"}]");

            // The server keeps each element's raw text, so the expected strings must match the
            // JSON exactly as it was sent.
            Assert.Equal(new[] { "{\"id\":\"c1\"}", "{\"id\":\"c2\"}" }, backend.Server.Categories);
            Assert.Equal(new[] { "{\"id\":\"i1\",\"category\":\"c1\"}" }, backend.Server.Items);
        }

        [Fact]
        public void SendOrders()
        {
            using var backend = new Backend();

            new OrdersClient(backend.Config(), backend.Logger).SendOrders(new[] { "A-1", "A-2" });

            // The server adds ids it has not stored yet, keeping their order, so both appear once
            // in the order sent.
            Assert.Equal(new[] { "A-1", "A-2" }, backend.Server.Orders);
        }

        #endregion Jobs

        #region Rules

        [Fact]
        public void RefusedRequestsComeBackAsResponsesAndAreLogged()
        {
            using var backend = new Backend();
            var control = new ControlClient(backend.Config(), backend.Logger);

            // The server rejects a duration of 0 or less with 400, and the status read confirms no
            // pause was set.
            Assert.Equal(HttpStatusCode.BadRequest, control.Pause(0).StatusCode);
            Assert.Equal(0, control.GetStatus().Data.PausedFor);
            var refused = new ControlClient(backend.Config("wrong"), backend.Logger).Resume();
            Assert.Equal(HttpStatusCode.Unauthorized, refused.StatusCode);
            // The count of two expects one Error for the 400 pause and one for the 401 resume, and
            // none for the successful status read between them.
            Assert.Equal(2, backend.Logged.Count(e => e.Level == LogEventLevel.Error));
        }

        [Fact]
        public void NullTokenIsRefusedWithoutException()
        {
            using var backend = new Backend();

            // The server compares the Authorization header with its token, so a request without
            // that header is answered 401; the test only requires that nothing succeeded and
            // nothing threw.
            var status = new ControlClient(backend.Config(null), backend.Logger).GetStatus();

            Assert.False(status.IsSuccessful);
            Assert.DoesNotContain(backend.Server.Requests, r => r.Status == 200);
        }

        [Fact]
        public void CheckConnectionToAnInvalidUriReturnsNull()
        {
            using var backend = new Backend();

            // The test expects null, not an exception, when the URL cannot be parsed.
            Assert.Null(new ControlClient(backend.Config(), backend.Logger).CheckConnection("not a uri"));
        }

        [Fact]
        public void SafeExecuteStopsAtTheFirstSuccessAndTriesThreeTimes()
        {
            using var backend = new Backend();
            var nomenclature = new NomenclatureClient(backend.Config(), backend.Logger);

            // "[]" is a valid array and is accepted at once, while an object is refused with 400
            // each time; the expected statuses assume the items call is tried three times and the
            // categories call once.
            nomenclature.SendCategories("[]");
            nomenclature.SendItems("{\"id\":\"i1\"}");

            Assert.Equal(new[] { 200, 400, 400, 400 }, backend.Server.Requests.Select(r => r.Status));
        }

        [Fact]
        public void AMissingServerIsLoggedWithTheError()
        {
            using var backend = new Backend();
            // FreeUrl returns a port with nothing listening, so the request fails in transport,
            // and exactly one logged event must carry the response's own exception.
            var config = new EvoKitchenConfig { Server = Backend.FreeUrl(), Token = Backend.Token };

            var settings = new SettingsClient(config, backend.Logger).GetSettings();

            Assert.Equal(ResponseStatus.Error, settings.ResponseStatus);
            Assert.Same(settings.ErrorException, Assert.Single(backend.Logged).Exception);
        }

        #endregion Rules
    }
}
