/*
 * Drives a full scene through text commands and checks each job a garment can go through: arrival,
 * scanning onto the rail, the dial selector, washing, sewing, ironing, skipping, the till and the
 * closing summary. The constructor resets the shared Registry fields and captures console output,
 * so that Count can tally printed lines such as sound cues. Tests are built from three helpers.
 * Arrive waits for a customer, fixes the garment's jobs and scans it. Turn and Release then choose
 * and confirm a button on the dial.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each job on the scene that the example builds, driven by its commands.
/// </summary>
public class JobTests
{
    /// <summary>
    /// Collects everything written to standard output, including lines printed while the scene
    /// starts up.
    /// </summary>
    readonly StringWriter output = new StringWriter();
    readonly Scene scene;

    public JobTests()
    {
        // Registry outlives a test instance, so garments, balance and references left by an
        // earlier test are cleared before the scene is built.
        Registry.customerCloth.Clear();
        Registry.clothQueue.Clear();
        Registry.saldo = 0;
        Registry.queueArella = null;
        Registry.summaryFinal = null;
        // Output is redirected before the scene is created, so start-up lines such as "display 1
        // on" are counted too.
        Console.SetOut(output);
        Console.SetError(TextWriter.Null);
        scene = new Scene();
    }

    /// <summary>
    /// Matches whole printed lines exactly, so a cue counts once per line and never as part of a
    /// longer line.
    /// </summary>
    int Count(string line) => output.ToString().Split('\n').Count(printed => printed == line);

    /// <summary>
    /// Waits for the next customer, gives the garment the jobs asked for and scans it.
    /// </summary>
    CustomerCloth Arrive(bool wash = false, bool sew = false, bool iron = false)
    {
        // Advances one second at a time for up to 20 seconds until a customer holds a garment. If
        // none arrives, cloth is null and the next line throws.
        for (int second = 0; second < 20 && scene.customer.currentCustomerCloth == null; second++)
        {
            scene.Run("wait 1");
        }
        var cloth = scene.customer.currentCustomerCloth;
        // The random job flags are overwritten so each test decides which stations the garment
        // needs.
        cloth.needWash = wash;
        cloth.needSew = sew;
        cloth.needIron = iron;
        scene.Run("scan 8001234567890");
        return cloth;
    }

    void Turn(int clicks)
    {
        // Turns are cumulative and positive clicks go right. Nine clicks left reach skip and
        // fourteen reach the till. The four-second wait lets the dial settle.
        scene.Run("turn Paddle1 " + clicks);
        scene.Run("wait 4");
    }

    void Release()
    {
        // A press followed by a release confirms whichever button is lit.
        scene.Run("press Paddle1");
        scene.Run("release Paddle1");
    }

    [Fact]
    public void ACustomerArrivesWithOneGarmentAndTheBarcode()
    {
        scene.Run("wait 3");
        var customer = scene.customer;
        // Exactly one of the six garment objects is shown.
        Assert.Single(new[] { customer.batman, customer.bimba, customer.topolino, customer.palombaro, customer.crociato, customer.kilt }, garment => garment.activeSelf);
        Assert.True(customer.barCode.activeSelf);
        Assert.Equal(1, Count("sound SFXporta"));
    }

    [Fact]
    public void AScanPutsTheGarmentOnTheRailAndTheSelectorOnlyWithACustomerThere()
    {
        var cloth = Arrive(wash: true);
        Assert.Equal(new[] { cloth }, scene.queueArella.queue);
        Assert.Same(cloth, scene.selector.currentCustomerCloth);
        Assert.False(scene.customer.barCode.activeSelf);
        // Scanning again once the barcode is gone adds nothing to the rail or the shared queue.
        scene.Run("scan 8001234567890");
        Assert.Single(scene.queueArella.queue);
        Assert.Single(Registry.clothQueue);
    }

    [Fact]
    public void HangersTravelFromTheRightToTheirSlotsAndMoveUp()
    {
        var first = Arrive(wash: true);
        scene.Run("wait 0.5");
        // Half a second after the scan, the hanger is still travelling in from the right toward
        // its slot at -6.
        Assert.InRange(first.appesoEle.transform.localPosition.x, -5, 12);
        var second = Arrive(iron: true);
        scene.Run("wait 2");
        // Slots are two units apart. Once the first garment is sent off, the second hanger moves
        // up from -4 to -6.
        Assert.Equal(-6, first.appesoEle.transform.localPosition.x);
        Assert.Equal(-4, second.appesoEle.transform.localPosition.x);
        Release();
        scene.Run("wait 2");
        Assert.Equal(-6, second.appesoEle.transform.localPosition.x);
    }

    [Fact]
    public void TheDialLightsAButtonSendsTheGarmentAndABusyStationRefuses()
    {
        Arrive(wash: true, sew: true, iron: true);
        // Right, back to up, then left, where the button that starts ironing is lit.
        Turn(4);
        Turn(-4);
        Turn(-4);
        Assert.True(scene.selector.leftBT.activeSelf);
        // Up at rest, then right, up and left, each entered slowly from its edge.
        Assert.Equal(4, Count("sound SFXSelezione"));
        Release();
        Assert.True(scene.iron.gameStart);
        Assert.Empty(scene.queueArella.queue);

        // Ironing is still busy, so releasing on it plays SFXNone and the garment stays on the
        // rail.
        var second = Arrive(iron: true);
        Release();
        Assert.Equal(1, Count("sound SFXNone"));
        Assert.Equal(new[] { second }, scene.queueArella.queue);
    }

    [Fact]
    public void SkipNeedsTwoGarmentsAndTheTillAGarmentWithNoJobLeft()
    {
        var cloth = Arrive(wash: true);
        // Skip stays dark with a single garment. The till, five clicks further left, stays dark
        // while a job is left, so neither release changes the rail or the balance.
        Turn(-9);
        Assert.False(scene.selector.skipBT.activeSelf);
        Release();
        Turn(-5);
        Assert.False(scene.selector.downBT.activeSelf);
        Release();
        Assert.Equal(new[] { cloth }, scene.queueArella.queue);
        Assert.Equal(0, Registry.saldo);
    }

    [Fact]
    public void SkipMovesTheFrontGarmentToTheBack()
    {
        var first = Arrive(wash: true);
        var second = Arrive(sew: true);
        Turn(-9);
        Release();
        Assert.Equal(new[] { second, first }, scene.queueArella.queue);
    }

    [Fact]
    public void WashingFillsTheBarWithSpaceTaps()
    {
        var cloth = Arrive(wash: true);
        Release();
        // At most 40 taps, one a second, stopping as soon as the washing game ends.
        for (int tap = 0; tap < 40 && scene.wash.gameStart; tap++)
        {
            scene.Run("key Space");
            scene.Run("wait 1");
        }
        Assert.True(scene.wash.currentProgress >= 100);
        Assert.False(cloth.needWash);
        Assert.True(cloth.totalTime > 0);
        // The time charged to the garment is exactly the wash's jobTime.
        Assert.Equal(scene.wash.jobTime, cloth.totalTime);
        Assert.Equal(new[] { cloth }, scene.queueArella.queue);
    }

    [Fact]
    public void SewingSewsTheTearsUnderTheNeedleAndChargesASecondForEachOpenOne()
    {
        var cloth = Arrive(sew: true);
        Turn(4);
        scene.Run("press Paddle1");
        // start is read between press and release, so elapsed time is measured from the moment the
        // garment is sent.
        float start = Time.time;
        scene.Run("release Paddle1");
        scene.Run("press Paddle2");
        // Steps frames directly while Paddle2 is held, until the tailor game ends or 30 seconds
        // pass.
        while (scene.tailor.gameStart && Time.time < start + 30)
        {
            Player.Frame();
        }
        // end is the time at which the final frame began.
        float end = Time.time - Time.deltaTime;
        Assert.True(scene.tailor.pathGO.transform.localPosition.y > 22);
        var tears = scene.tailor.pathGO.GetComponentsInChildren<Strappo>();
        // Only the middle tear is left open, so the charge is the elapsed time plus one second.
        // For example, 12 seconds of sewing gives 13.
        Assert.Equal(new[] { false, true, false }, tears.Select(tear => tear.spriteRenderer.enabled));
        Assert.Equal(end - start + 1, cloth.totalTime, 3);
        Assert.False(cloth.needSew);
        Assert.Equal(new[] { cloth }, scene.queueArella.queue);
    }

    [Fact]
    public void TurningPaddle2ShiftsThePathUnderTheNeedle()
    {
        Arrive(sew: true);
        Turn(4);
        Release();
        // One click left shifts the path, so the needle sews the middle tear and misses the outer
        // two.
        scene.Run("turn Paddle2 -1");
        scene.Run("press Paddle2");
        scene.Run("wait 10");
        var tears = scene.tailor.pathGO.GetComponentsInChildren<Strappo>();
        Assert.Equal(new[] { true, false, true }, tears.Select(tear => tear.spriteRenderer.enabled));
    }

    [Fact]
    public void IroningErasesEveryCreaseWithTheIronKeptWithinTheLimits()
    {
        var cloth = Arrive(iron: true);
        Turn(-4);
        Release();
        // The large moves push the iron past its limits, and it stops at (-3, 1, 0). Thirty small
        // steps right then sweep across every crease.
        scene.Run("mouse 0 15");
        scene.Run("mouse -50 0");
        Assert.Equal(new Vector3(-3, 1, 0), scene.iron.ferro.transform.localPosition);
        for (int step = 0; step < 30; step++)
        {
            scene.Run("mouse 1 0");
        }
        Assert.False(scene.iron.gameStart);
        Assert.False(cloth.needIron);
        Assert.Equal(new[] { cloth }, scene.queueArella.queue);
    }

    /// <summary>
    /// A garment with no job left, worth 60 after 75 seconds of work, at the till.
    /// </summary>
    CustomerCloth Checkout()
    {
        var cloth = Arrive();
        // 60 of value less 75 seconds of work puts -15 into the balance.
        cloth.value = 60;
        cloth.totalTime = 75;
        Turn(-14);
        Release();
        return cloth;
    }

    [Fact]
    public void TheTillPaysTheValueLessTheTime()
    {
        Checkout();
        Assert.Equal(-15, Registry.saldo);
        Assert.Empty(scene.queueArella.queue);
        Assert.Equal(1, Count("sound SFXCassa"));
        Assert.False(scene.summaryFinal.gameObject.activeSelf);
    }

    [Fact]
    public void TheLastCheckoutShowsTheSummaryWithTheBalance()
    {
        // With one customer remaining, this checkout is the last one and shows the summary.
        scene.customer.remainingCustomers = 1;
        Checkout();
        Assert.True(scene.summaryFinal.gameObject.activeSelf);
        Assert.Contains("Summary 0 0 \"Saldo -15\"", Player.Print());
    }

    [Fact]
    public void StartUpSwitchesOnTheSecondDisplayAndSortsOrthographically()
    {
        // A tenth of a second of running is enough for start-up to take effect.
        scene.Run("wait 0.1");
        Assert.Equal(1, Count("display 1 on"));
        Assert.Equal(TransparencySortMode.Orthographic, Camera.main.transparencySortMode);
    }
}
