/*
 * Builds a Window inside a scene registered with EngineHost and steps frames by hand to check its
 * open and close tween. It checks the scale, the parts kept hidden while the tween runs, and the
 * single open callback.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class WindowTests
{
    static Window Build()
    {
        // Reset runs first so each build starts from a fresh host. The window is captured from
        // inside the scene setup, because it exists only once LoadNow has run that callback.
        EngineHost.Reset();
        Window window = null;
        EngineHost.RegisterScene("WindowTest", () =>
        {
            GameObject go = new GameObject("Window");
            window = go.AddComponent<Window>();
            window.openCloseTime = 0.5f;
            GameObject part = new GameObject("Part");
            part.transform.SetParent(go.transform);
            window.tweenInvisibleObjects = new List<GameObject> { part };
        });
        EngineHost.LoadNow("WindowTest");
        return window;
    }

    [Fact]
    public void OpenScalesUpThenShowsPartsAndCallsBack()
    {
        Window window = Build();
        GameObject part = window.tweenInvisibleObjects[0];
        Assert.Equal(0f, window.transform.localScale.y);
        Assert.False(part.activeSelf);

        int calls = 0;
        window.openFinish = () => calls++;
        window.Open();
        // Open is called twice, yet openFinish must fire once. With openCloseTime at 0.5 the part
        // stays hidden after 5 frames and is shown by frame 25.
        window.Open();
        EngineHost.RunFrames(5);
        Assert.True(window.openFlag);
        Assert.Equal(0, calls);
        Assert.False(part.activeSelf);

        EngineHost.RunFrames(20);
        Assert.Equal(1f, window.transform.localScale.y, 3);
        Assert.Equal(1, calls);
        Assert.True(part.activeSelf);

        // Close hides the part at once, before the scale has shrunk.
        window.Close();
        Assert.False(part.activeSelf);
        EngineHost.RunFrames(20);
        Assert.False(window.openFlag);
        Assert.True(window.transform.localScale.y < 0.001f);
    }
}
