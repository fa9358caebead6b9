/*
 * Drives MessageWindow in a scene built by hand. Setting openFlag shows the window and its filter
 * at once, but the queued open and close finish methods run only when the tween ends, and
 * EngineHost.RunFrames is what moves the tween on. The tests cover a second Open on a window that
 * is already open, opening with no tween, and closing on the autoCloseTime timer.
 */
using UnityEngine;
using Xunit;

public class MessageWindowTests
{
    /// <summary>
    /// CallMethod calls these methods by name, and the counters record how many times each finish
    /// method ran.
    /// </summary>
    public class Receiver : MonoBehaviour
    {
        public int opened, closed;
        void Opened() { opened++; }
        void Closed() { closed++; }
    }

    /// <summary>
    /// Resets the engine loop so that each test starts alone, then builds and loads a single scene
    /// and returns its window and receiver.
    /// </summary>
    static MessageWindow Build(out Receiver receiver)
    {
        EngineHost.Reset();
        MessageWindow window = null;
        Receiver target = null;
        EngineHost.RegisterScene("MessageWindowTest", () =>
        {
            GameObject root = new GameObject("MessageWindow");
            GameObject inner = new GameObject("window");
            inner.transform.SetParent(root.transform);
            GameObject fillter = new GameObject("fillter");
            fillter.transform.SetParent(root.transform);
            // The root stays inactive while MessageWindow is added, so under Unity's rules its
            // Awake waits until window and fillter are set.
            root.SetActive(false);
            window = root.AddComponent<MessageWindow>();
            window.window = inner;
            window.fillter = fillter;
            root.SetActive(true);
            target = new GameObject("Target").AddComponent<Receiver>();
        });
        EngineHost.LoadNow("MessageWindowTest");
        // LoadNow has already run the builder at this point, so both captured locals are set.
        receiver = target;
        return window;
    }

    [Fact]
    public void StartsClosedThenOpensAndClosesCallingTheFinishMethods()
    {
        Receiver receiver;
        MessageWindow window = Build(out receiver);
        window.openFinishMethodList.Add(new CallMethod(receiver.gameObject, "Opened"));
        window.closeFinishMethodList.Add(new CallMethod(receiver.gameObject, "Closed"));
        Assert.False(window.GetWindowActiveInHierarchy());
        Assert.False(window.fillter.activeSelf);

        window.openFlag = true;
        Assert.True(window.GetWindowActiveInHierarchy());
        Assert.True(window.fillter.activeSelf);
        Assert.Equal(0, receiver.opened);
        // Twenty frames let the scale tween finish at 1, and that fires Opened once.
        EngineHost.RunFrames(20);
        Assert.Equal(1, receiver.opened);
        Assert.Equal(1f, window.window.transform.localScale.x, 3);

        // Already open: nothing happens.
        window.Open();
        EngineHost.RunFrames(20);
        Assert.Equal(1, receiver.opened);

        window.openFlag = false;
        Assert.Equal(0, receiver.closed);
        EngineHost.RunFrames(20);
        Assert.Equal(1, receiver.closed);
        Assert.False(window.GetWindowActiveInHierarchy());
        Assert.False(window.fillter.activeSelf);
        // After the close tween the scale reads 1 again.
        Assert.Equal(1f, window.window.transform.localScale.x, 3);
    }

    [Fact]
    public void WithoutTweenTheWindowOpensAtOnceAndClearFlagEmptiesTheList()
    {
        Receiver receiver;
        MessageWindow window = Build(out receiver);
        window.openFinishMethodList.Add(new CallMethod(receiver.gameObject, "Opened"));
        window.finishMethodClearFlag = true;
        window.openTweenType = MessageWindow.TweenType.None;
        window.openFlag = true;
        // Switching back to Scale here changes nothing: with None, the open finished and the list
        // was cleared inside the setter, before any frame ran.
        window.openTweenType = MessageWindow.TweenType.Scale;

        Assert.Equal(1, receiver.opened);
        Assert.Empty(window.openFinishMethodList);
    }

    [Fact]
    public void AutoCloseTimeClosesTheWindowAfterItHasOpened()
    {
        Receiver receiver;
        MessageWindow window = Build(out receiver);
        window.autoCloseTime = 1f;
        window.text = "Hello";
        Assert.Equal("Hello", window.text);
        window.openFlag = true;
        // Fifteen frames leave the window open and forty more close it, so the one-second timer
        // ends somewhere between the two counts.
        EngineHost.RunFrames(15);
        Assert.True(window.openFlag);
        EngineHost.RunFrames(40);
        Assert.False(window.openFlag);
        Assert.False(window.GetWindowActiveInHierarchy());
    }
}
