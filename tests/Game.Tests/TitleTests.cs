/*
 * Drives the title scene through GameProcess command scripts. Each test reads the printed tree and
 * OpenURL lines and checks the game log for exceptions. One test edits the seeded server data
 * before the game starts. Another looks at which requests the server received after the version
 * check.
 */
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

// The title's jobs (the start itself is StartTests).
public class TitleTests
{
    [Fact]
    public void SocialButtonsOpenTheLinksFromTheProductInfo()
    {
        using (GameProcess game = new GameProcess())
        {
            string output = game.Run("tree TitleManager", "send TitleManager ClickTwitter", "send TitleManager ClickFacebook");
            Assert.Contains("+ twitterButton", output);
            Assert.Contains("+ facebookButton", output);
            Assert.Contains("OpenURL https://example.com/social/a\n", output.Replace("\r", ""));
            Assert.Contains("OpenURL https://example.com/social/b\n", output.Replace("\r", ""));
            Assert.DoesNotContain("Exception", game.Log);
        }
    }

    [Fact]
    public void ASocialButtonWithoutALinkIsHidden()
    {
        // The seed callback edits the server's seeded data before the game starts. Here it blanks
        // descriptionJp on the othersList entry with id 157. The tree then lists twitterButton
        // with a minus, while facebookButton keeps its plus.
        using (GameProcess game = new GameProcess(seed =>
        {
            foreach (JsonNode item in seed["productInfo"]["othersList"].AsArray())
                if ((int)item["id"] == 157) item["descriptionJp"] = "";
        }))
        {
            string output = game.Run("tree TitleManager");
            Assert.Contains("- twitterButton", output);
            Assert.Contains("+ facebookButton", output);
        }
    }

    [Fact]
    public void BackButtonQuitsAfterSendingTheLoginAndTheStatus()
    {
        using (GameProcess game = new GameProcess())
        {
            string output = game.Run("key Escape", "scene");
            // The game quit at the back button, so the later command never ran.
            Assert.Equal("", output.Trim());
            // SkipWhile drops every request before the version check, so the asserts only see what
            // was sent after the title's boot calls. Contains does not fix the order of the two
            // paths.
            string[] afterTitle = game.Server.Received.SkipWhile(r => r.Path != "/Version/GetVersion").Select(r => r.Path).ToArray();
            Assert.Contains("/history/insertUserLogin", afterTitle);
            Assert.Contains("/user/updateUserStatus", afterTitle);
            Assert.DoesNotContain("Exception", game.Log);
        }
    }

    [Fact]
    public void ANoticeFromTheServerGrantsItsRewardOnOk()
    {
        using (GameProcess game = new GameProcess())
        {
            // The notice is answered before the start touch, so its reward has been applied by the
            // time the room's header prints the diamond count.
            string output = game.Run("tree SceneManager2/informationDialogTitle", "send SceneManager2 InformationDialogPositive", "frames 5",
                "send TitleManager TouchToStart", "frames 60", "tree CityHeader/diamondNum");
            Assert.Contains("informationDialogTitle \"Notice\"", output);
            Assert.Contains("diamondNum \"25\"", output);
            Assert.DoesNotContain("Exception", game.Log);
        }
    }
}
