/*
 * Runs the game's two request paths against a local GameServer started fresh for each test. The
 * Server helper starts it, points GAME_SERVER_URL at its BaseUrl, and on Dispose clears the
 * variable before disposing the server and the GameData. Each test starts a request and then lets
 * EngineHost run frames so the reply can arrive. It then checks both the parsed DTO the callback
 * received and the fields the server recorded in Received.
 */
using System;
using LocalServer;
using ObveZa.MonoBehaviour.WWW.Json;
using UnityEngine;
using Xunit;

// The game's two request classes against the server's stand-in: the reply reaches the DTO the caller reads.
public class RequestTests
{
    /// <summary>
    /// Setup and teardown live in one disposable, so an assertion that fails inside the using block
    /// still clears the variable and disposes the server.
    /// </summary>
    sealed class Server : IDisposable
    {
        readonly GameData data = new GameData();
        public readonly GameServer Stand = new GameServer();
        /// <summary>
        /// GAME_SERVER_URL is set process-wide, so requests the game code makes during the test go
        /// to Stand; Dispose sets it back to null so later tests do not inherit it.
        /// </summary>
        public Server() { Stand.Start(); Environment.SetEnvironmentVariable("GAME_SERVER_URL", Stand.BaseUrl); }
        public void Dispose() { Environment.SetEnvironmentVariable("GAME_SERVER_URL", null); Stand.Dispose(); data.Dispose(); }
    }

    [Fact]
    public void JsonOperationPostsItsFieldsAndParsesTheReply()
    {
        using (Server server = new Server())
        {
            NewsManager.NewsJson news = null;
            bool failed = false;
            JsonManager.Create(URL.GetNews, jo => news = jo.GetJson<NewsManager.NewsJson>(), jo => failed = true, null, "deviceId", "device-a").Start();
            // Start does not finish the request by itself: nothing has been parsed until frames
            // run, so news is still null here.
            Assert.Null(news);
            EngineHost.RunFrames(3);
            Assert.False(failed);
            Assert.Equal("New furniture", news.news[0].titleEn);
            // Received[0] is the first request this server saw, and the deviceId pair given to
            // Create must arrive there as a posted field.
            Assert.Equal("device-a", server.Stand.Received[0].Field("deviceId"));

            // An endpoint the server doesn't have ends in the failure callback.
            JsonManager.Create(URL.GetNews + "/none", jo => failed = false, jo => failed = true, null, "deviceId", "device-a").Start();
            EngineHost.RunFrames(3);
            Assert.True(failed);
        }
    }

    [Fact]
    public void JsonControllerGivesTheParsedStatusWithTheServerTime()
    {
        using (Server server = new Server())
        {
            ParadiseManager.ParadiseStatusJson status = null;
            // No Start call follows the constructor, so constructing it is enough to send the
            // request; the parsed result arrives through the first callback once frames run.
            new JALNEDOR.Json.JsonController<ParadiseManager.ParadiseStatusJson>(URL.LoginParadise, r => status = r, () => { }, "device_id", "device-a");
            EngineHost.RunFrames(3);
            Assert.Equal(1, status.pointId);
            Assert.Equal(1200, status.limit);
            Assert.Equal(2, status.buildingStatusList.Count);
            // Only the format of serverDateTime is checked, because its value follows the server's
            // clock.
            Assert.True(DateTime.TryParse(status.serverDateTime, out DateTime _));
        }
    }
}
