/*
 * Boots the game, touches to start on the title and checks that the Cage scene and its manager
 * come up with no exception in the log, and that each boot request got status 200.
 */
using System.Linq;
using Xunit;

public class StartTests
{
    [Fact]
    public void TitleThenTouchToStartBringsUpTheRoom()
    {
        using (GameProcess game = new GameProcess())
        {
            string output = game.Run("scene", "tree TitleManager", "send TitleManager TouchToStart", "frames 60", "scene", "tree CageManager");
            // Carriage returns are stripped so the split works on either line ending; lines[0] is
            // the first scene command's output and lines[1] the first tree line.
            string[] lines = output.Replace("\r", "").Split('\n');
            Assert.Equal("Title", lines[0]);
            Assert.StartsWith("+ TitleManager", lines[1]);
            Assert.Contains("\nCage\n+ CageManager", output.Replace("\r", ""));
            Assert.DoesNotContain("Exception", game.Log);
            // MainManager.Init's boot calls all reach the server's stand-in and are answered.
            foreach (string boot in new[] { "/user/updateUserStatus", "/user/loadAdStatus", "/user/loadIncentiveFlgResource", "/user/loadProductInfo", "/user/loadGaccaList", "/Version/GetVersion" })
                Assert.Contains(game.Server.Received, r => r.Path == boot && r.Status == 200);
        }
    }
}
