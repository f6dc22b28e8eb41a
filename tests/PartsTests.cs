/*
 * Tests single components outside the full scene: the customer's garment generator, the paddle's
 * rotary decoding and press events, and the code reader in Controls. Each test starts from
 * Player.NewScene, sets input through Input's fields and advances with Player.Frame.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine's state and Registry are static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class PartsTests
{
    public PartsTests()
    {
        Player.NewScene();
    }

    [Fact]
    public void NewClothNeedsAJobAndIsWorthThirtyAJob()
    {
        var customer = new GameObject("Customer").AddComponent<Customer>();
        // 200 random garments, each checked for needing a job and for being worth 30 per job.
        for (int i = 0; i < 200; i++)
        {
            var cloth = customer.GenerateNewCloth();
            Assert.False(cloth.canCheckout());
            Assert.Equal(30 * ((cloth.needWash ? 1 : 0) + (cloth.needSew ? 1 : 0) + (cloth.needIron ? 1 : 0)), cloth.value);
        }
    }

    [Fact]
    public void PaddleTurnsItsCodeIntoRightAndLeftAndFiresOncePerHold()
    {
        var paddle = new GameObject("Paddle").AddComponent<PaddleControl>();
        string events = "";
        paddle.onRight += () => events += "R";
        paddle.onLeft += () => events += "L";
        paddle.onPress += () => events += "P";
        paddle.onRelease += () => events += "U";
        // From N: E, S, W, N (wrapping right), W (wrapping left), then E, a jump of two.
        foreach (var (b13, b15) in new[] { (0, 1), (1, 1), (1, 0), (0, 0), (1, 0), (0, 1) })
        {
            // Two bits are set per frame. The first pair sets the start, the next four changes
            // fire RRRL, and the final two-step jump from W to E fires nothing.
            Input.held["Paddle1Button13"] = b13;
            Input.held["Paddle1Button15"] = b15;
            Player.Frame();
        }
        // Three held frames then two released ones fire press once and release once.
        foreach (var button in new[] { 1, 1, 1, 0, 0 })
        {
            Input.held["Paddle1Button"] = button;
            Player.Frame();
        }
        Assert.Equal("RRRRLPU", events);
    }

    [Fact]
    public void ControlsFiresOnANewlineAndDropsPartialInputAfterAGap()
    {
        var controls = new GameObject("Controls").AddComponent<Controls>();
        int codes = 0;
        controls.onCode += () => codes++;
        // The private buffer is read by reflection.
        var currentCode = typeof(Controls).GetField("currentCode", BindingFlags.Instance | BindingFlags.NonPublic);
        Input.inputString = "12";
        Player.Frame();
        Player.Frame();
        // Without a newline the digits are only buffered and no code fires.
        Assert.Equal("12", currentCode.GetValue(controls));
        // Ten idle frames are a long enough gap to discard the partial "12".
        for (int frame = 0; frame < 10; frame++)
        {
            Player.Frame();
        }
        Assert.Equal("", currentCode.GetValue(controls));
        // The newline completes "34" and fires onCode once.
        Input.inputString = "34\n";
        Player.Frame();
        Assert.Equal(1, codes);
    }
}
