using Xunit;

public class StartTests
{
    [Fact]
    public void TitleThenTouchToStartBringsUpTheRoom()
    {
        using (GameProcess game = new GameProcess())
        {
            string output = game.Run("scene", "tree TitleManager", "send TitleManager TouchToStart", "frames 60", "scene", "tree CageManager");
            string[] lines = output.Replace("\r", "").Split('\n');
            Assert.Equal("Title", lines[0]);
            Assert.StartsWith("+ TitleManager", lines[1]);
            Assert.Contains("\nCage\n+ CageManager", output.Replace("\r", ""));
            Assert.DoesNotContain("Exception", game.Log);
        }
    }
}
