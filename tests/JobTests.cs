/*
 * Drives the game's scene through Host with scripted input lines and checks menus, looking,
 * walking, the hotbar, picking, serving residents, reputation, spawning and ambient sound. Each
 * test gets fresh static inventory and menu state and a newly built scene from the constructor.
 * Helpers find scene objects by name and read their components, so these names must match the
 * scene. Dispose fails any test that wrote to the error stream, so errors logged during a run
 * count as failures even when every assertion passes.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

// The jobs of shared/JOBS.md, played on the example's scene as its input lines do.
public class JobTests : IDisposable
{
    readonly StringWriter errors = new();

    public JobTests()
    {
        // The error stream is redirected before Host.Build, so errors raised while the scene is
        // built are captured too.
        Console.SetError(errors);
        // Inventario keeps its slots in static fields, which outlive a test instance, so they are
        // reset here. Otherwise an item picked in one test would still be in the hotbar in the
        // next.
        typeof(Inventario).GetField("objects", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new Oggetto[4]);
        Inventario.selected = 0;
        Inventario.manoPrec = null;
        StartMenu.creditsOpen = false;
        Host.Build();
    }

    /// <summary>
    /// xUnit calls this after each test; any text written to the error stream makes the test fail
    /// here.
    /// </summary>
    public void Dispose() => Assert.Equal("", errors.ToString());

    static void Run(params string[] lines) { foreach (string line in lines) Host.Run(line); }
    static Reputation Rep => GameObject.Find("GUI").GetComponent<Reputation>();
    static Spawn Spawner => GameObject.Find("Spawn").GetComponent<Spawn>();
    /// <summary>
    /// GameObject.Find returns only active objects and Unity objects convert to false when missing,
    /// so this is true only while the named object is active.
    /// </summary>
    static bool Shown(string name) => GameObject.Find(name);
    static bool Lit(string item) => GameObject.Find(item).GetComponent<Outline>().enabled;
    /// <summary>
    /// Slots are numbered from 1 in the scene: the first item picked lands in Slot1, the one shown
    /// when Inventario.selected is 0.
    /// </summary>
    static Image Icon(int slot) => GameObject.Find("Slot" + slot).transform.GetChild(0).GetComponent<Image>();

    static void Until(Func<bool> done)
    {
        // Feeds the line "1" until the condition holds, capped at 2000 lines so a condition that
        // never holds ends in the failed assertion below rather than a hang.
        for (int i = 0; i < 2000 && !done(); i++) Run("1");
        Assert.True(done());
    }

    // Plays, waits for the first resident, stops the spawner, then waits for a request if asking.
    static Vecchio OnlyResident(bool asking)
    {
        Run("send Menu Play");
        Vecchio v = null;
        // FirstOrDefault(r => r) relies on Unity's bool conversion to skip roots without a
        // Vecchio; the lambda stores the find in v for the caller.
        Until(() => v = Engine.roots.Select(t => t.GetComponent<Vecchio>()).FirstOrDefault(r => r));
        // Disabling the spawner keeps every later check about this one resident.
        Spawner.enabled = false;
        if (asking) Until(() => v.GetCurrenteRequest());
        return v;
    }

    static void AllRequests(bool cures, bool parla = false, bool morire = false, float tempo = 20)
    {
        // Rewrites all six catalogue requests alike, so the outcome is fixed whichever one a
        // resident draws. Only the first item type can cure, and only when cures is true.
        for (int i = 0; i < 6; i++)
        {
            Richiesta r = GameObject.Find("Richiesta" + i).GetComponent<Richiesta>();
            (r.tipiCheCurano, r.Parla, r.voglioMorire, r.tempo) = (new[] { cures, false, false, false }, parla, morire, tempo);
        }
    }

    /// <summary>
    /// The same turn and wait that light Siringa in the picking test, then E takes it into Slot1.
    /// </summary>
    static void PickSiringa() => Run("90 MouseX=1", "40", "E");

    // Brings the resident before the nurse's view and clicks it.
    static void Serve(Vecchio v)
    {
        // The position is the view direction scaled by 1.2, measured from the world origin rather
        // than from the camera.
        v.transform.position = Camera.main.transform.forward * 1.2f;
        Run("Mouse0");
    }

    [Fact]
    public void StartMenu_PlayShowsTheHudAndRunsTimeThenEscapeQuits()
    {
        Run("1");
        // Before Play the time scale stays 0, so the game does not run behind the menu.
        Assert.Equal(0, Time.timeScale);
        Assert.False(Shown("HUD"));
        Run("send Menu Credits", "Escape", "send Menu Play", "1");
        Assert.True(Shown("HUD"));
        Assert.False(Shown("Menu"));
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.False(Cursor.visible);
        Run("Escape");
        Assert.True(Application.hasQuit);
    }

    [Fact]
    public void StartMenu_EscapeClosesTheCreditsWithoutQuittingThenQuits()
    {
        Run("send Menu Credits", "1");
        Assert.True(Shown("Credits"));
        Run("Escape");
        Assert.False(Shown("Credits"));
        Assert.False(Application.hasQuit);
        Run("Escape");
        Assert.True(Application.hasQuit);
    }

    [Fact]
    public void MouseLook_EasesTowardTheTurnAndClampsPitch()
    {
        Run("send Menu Play", "MouseX=1");
        // One MouseX=1 line turns the yaw by only 0.1 to 0.5 degrees, so the view eases toward the
        // turn.
        Assert.InRange(Camera.main.transform.rotation.eulerAngles.y, 0.1f, 0.5f);
        Run("29 MouseX=1 MouseY=1", "60");
        Vector3 view = Camera.main.transform.rotation.eulerAngles;
        Assert.InRange(view.y, 29.5f, 30.5f);
        // Yaw reaches about 30 degrees, but pitch stops near 345, which is 15 degrees up, even
        // though both axes got the same input.
        Assert.InRange(view.x, 344.5f, 345.5f);
    }

    [Fact]
    public void Walking_PushesAlongTheViewCappedAndFasterWithShift()
    {
        // The turn faces the view along +x, so walking shows up as x velocity between 2.5 and 3,
        // with almost none along z.
        Run("send Menu Play", "90 MouseX=1", "40", "50 W");
        Rigidbody body = GameObject.Find("Infermieramentaziona").GetComponent<Rigidbody>();
        Assert.InRange(body.velocity.x, 2.5f, 3f);
        Assert.InRange(body.velocity.z, -0.1f, 0.1f);
        Run("50 W LeftShift");
        Assert.InRange(body.velocity.magnitude, 5f, 6f);
    }

    [Fact]
    public void Hotbar_KeysAndWheelSelectTheSlotAndItsHandModel()
    {
        Run("send Menu Play");
        PickSiringa();
        Run("Alpha2", "30 MouseX=1", "40", "E");
        // Only the selected slot, here Slot2 after Alpha2, is scaled to 1.1.
        Assert.Equal((1f, 1.1f), (GameObject.Find("Slot1").transform.localScale.x, GameObject.Find("Slot2").transform.localScale.x));
        Assert.True(Shown("Mano Pasticche"));
        Assert.False(Shown("Mano Siringa"));
        Run("Alpha1", "MouseScrollWheel=-0.1");
        // With four slots, scrolling down from slot 0 wraps around to 3, and scrolling up from 3
        // wraps back to 0.
        Assert.Equal(3, Inventario.selected);
        Run("MouseScrollWheel=0.1");
        Assert.Equal(0, Inventario.selected);
    }

    [Fact]
    public void Picking_LightsOnlyTheLookedAtItemAndTakesIt()
    {
        Run("send Menu Play", "90 MouseX=1", "40");
        Assert.True(Lit("Siringa"));
        Run("30 MouseX=1", "40");
        Assert.True(Lit("Pasticche"));
        Assert.False(Lit("Siringa"));
        Run("E");
        Assert.True(Icon(1).enabled);
        Assert.Equal("Pasticche", Icon(1).sprite.name);
        Run("120 MouseX=-1", "40");
        Assert.False(Lit("Pasticche"));
        Assert.False(Lit("Siringa"));
    }

    [Theory]
    [InlineData("cured", 10, false)]
    [InlineData("talk", 10, false)]
    [InlineData("death wish", 15, true)]
    [InlineData("wrong item", -15, true)]
    [InlineData("no request", -15, true)]
    public void Serving_ScoresTheRequestAndUsesTheItemUp(string request, int points, bool dies)
    {
        // The points column traces the scoring: a cure or a talk gives +10, a death wish +15, and
        // a wrong item or no request -15. The last three also remove the resident.
        AllRequests(cures: request == "cured", parla: request == "talk", morire: request == "death wish");
        // A large secondiPerditaRep keeps the before and after comparison down to the serve's
        // points alone.
        Rep.secondiPerditaRep = 1000;
        Vecchio v = OnlyResident(asking: request != "no request");
        // Only a death wish request hides the timer bar.
        Assert.Equal(request != "death wish", v.Tempo.enabled);
        PickSiringa();
        int before = Rep.Reputazionazione;
        Serve(v);
        Assert.Equal(before + points, Rep.Reputazionazione);
        // A destroyed Unity object compares as false, so !v means the resident was removed.
        Assert.Equal(dies, !v);
        // In every case the syringe is used up: the slot icon is disabled and its sprite cleared.
        Assert.False(Icon(1).enabled);
        Assert.Null(Icon(1).sprite);
        Assert.False(Lit("Siringa"));
        Assert.True(GameObject.Find("Mano").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Attacca"));
        if (dies) return;
        Assert.True(v.GetComponent<Outline>().enabled);
        Assert.Null(v.GetCurrenteRequest());
        Assert.StartsWith("Grazie", v.GetComponent<AudioSource>().clip.name);
        // The syringe hand comes back after 15 more lines and hides again 10 lines later.
        Run("15");
        Assert.True(Shown("Mano Siringa"));
        Run("10");
        Assert.False(Shown("Mano Siringa"));
    }

    [Fact]
    public void Resident_WalksInWandersSpeaksAndAsks()
    {
        Vecchio v = OnlyResident(asking: false);
        Run("5");
        Assert.True(v.goToSpawnTarget);
        Assert.True(v.camminata.enabled);
        Until(() => !v.goToSpawnTarget);
        // The resident spawns at x = 5 and stops walking in between 0.5 and 1.5.
        Assert.InRange(v.transform.position.x, 0.5f, 1.5f);
        Run("250");
        Assert.True(Vector3.Distance(v.transform.position, GameObject.Find("SpawnTarget").transform.position) < 2.5f);
        Until(() => v.GetCurrenteRequest());
        Assert.True(v.img.activeSelf);
        Assert.Equal(v.GetCurrenteRequest().sprite, v.Fumetto.sprite);
        float fill = v.Tempo.fillAmount;
        Run("50");
        // After 50 lines the bar has lost 1/tempo of its fill, checked to two decimals.
        Assert.Equal(fill - 1 / v.GetCurrenteRequest().tempo, v.Tempo.fillAmount, 2);
        Assert.Equal(v.colore.Evaluate(v.Tempo.fillAmount).g, v.Tempo.color.g, 3);
        // The resident's canvas faces away from the world origin along the resident's own
        // direction.
        Assert.True(Vector3.Dot(v.GetComponentInChildren<Canvas>().transform.forward, v.transform.position.normalized) > 0.99f);
        AudioSource voice = v.GetComponent<AudioSource>();
        Until(() => voice.clip.name.StartsWith("Frase") && voice.time == 0);
        Assert.True(voice.isPlaying);
    }

    [Fact]
    public void Resident_DrawsOnlyTheRequestsTheCatalogueHolds()
    {
        // A long run that only checks the error stream: each request a resident draws must exist
        // in the catalogue.
        Run("send Menu Play", "3000");
        Assert.Equal("", errors.ToString());
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void Resident_TimedOutTalkCostsFifteenAnyOtherKills(bool parla)
    {
        // A tempo of 1 lets the 51 lines in this test run the request out.
        AllRequests(cures: true, parla: parla, tempo: 1);
        Rep.secondiPerditaRep = 1000;
        Vecchio v = OnlyResident(asking: true);
        int before = Rep.Reputazionazione;
        Run("51");
        Assert.Equal(before - 15, Rep.Reputazionazione);
        Assert.Equal(parla, (bool)v);
        // After a timed-out talk the bubble is hidden. Any other timed-out request sends the body
        // moving against the way it faces.
        if (parla) Assert.False(v.img.activeSelf);
        else Assert.True(Vector3.Dot(v.GetComponent<Rigidbody>().velocity, v.transform.forward) < 0);
    }

    [Fact]
    public void Death_LeavesACorpseThrownAlongTheViewThenClearsIt()
    {
        Vecchio v = OnlyResident(asking: false);
        GameObject body = v.gameObject;
        PickSiringa();
        Serve(v);
        // The corpse loses its agent, outline, animator and child objects, and PuliziaKontatti
        // takes over.
        Assert.Null(body.GetComponent<NavMeshAgent>());
        Assert.Null(body.GetComponent<Outline>());
        Assert.Null(body.GetComponent<Animator>());
        Assert.Equal(0, body.transform.childCount);
        Assert.True(body.GetComponent<PuliziaKontatti>().enabled);
        // After PickSiringa's turn the view runs along +x, so an x speed of 30 to 34 shows the
        // throw follows the view.
        Assert.InRange(body.GetComponent<Rigidbody>().velocity.x, 30f, 34f);
        // The corpse is still there after 390 lines and gone after 20 more.
        Run("390");
        Assert.True(body);
        Run("20");
        Assert.False(body);
    }

    [Fact]
    public void Reputation_DecaysAndShowsOnTheHud()
    {
        Run("send Menu Play", "1");
        Assert.Equal(50, Rep.Reputazionazione);
        Run("100");
        // 100 lines cost one point, and the slider and the fill's green channel (value / 100)
        // follow it.
        Assert.Equal(49, Rep.Reputazionazione);
        Assert.Equal(49, Rep.slider.value);
        Assert.Equal(0.49f, Rep.fillArea.color.g, 3);
    }

    [Fact]
    public void Reputation_StaysWithinBoundsAndShowsBannersAtThresholds()
    {
        // Banners are checked from the menu; each case sets the value and reads back the clamped
        // value shown. A value of -5 becomes 0 and 120 becomes 100. USUCK shows at 15 and below,
        // Awesome at 85 and above, and 16 to 84 shows neither.
        Run("1");
        Reputation r = Rep;
        (sbyte value, int shown, bool usuck, bool awesome)[] cases = { (-5, 0, true, false), (16, 16, false, false), (15, 15, true, false), (84, 84, false, false), (85, 85, false, true), (120, 100, false, true) };
        foreach (var (value, shown, usuck, awesome) in cases)
        {
            r.Reputazionazione = value;
            Assert.Equal(shown, r.Reputazionazione);
            Assert.Equal(usuck, r.USUCK.activeSelf);
            Assert.Equal(awesome, r.Awesome.activeSelf);
        }
    }

    [Theory]
    [InlineData(75, 2f)]
    [InlineData(25, 8f)]
    [InlineData(50, 4f)]
    public void Spawning_BringsAResidentAfterADelayHalvedAtHighAndDoubledAtLowReputation(sbyte reputation, float delay)
    {
        Rep.initialReputation = reputation;
        // A fixed 4 to 4 range makes the delay exact: reputation 75 halves it to 2 and reputation
        // 25 doubles it to 8.
        Spawner.delaySpawn = new Vector2(4, 4);
        Vecchio v = OnlyResident(asking: false);
        Assert.InRange(Time.time, delay, delay + 0.03f);
        Assert.Equal(5f, v.transform.position.x);
    }

    [Fact]
    public void Ambient_PlaysAtStartAndAgainEverySecondiDelay()
    {
        Run("send Menu Play", "1");
        AudioSource ambient = GameObject.Find("Ambiente").GetComponent<AudioSource>();
        Assert.True(ambient.isPlaying);
        Assert.StartsWith("Ambiente", ambient.clip.name);
        Run("1549");
        // After 1549 more lines the clip's position is back near one second, so the ambient sound
        // was started again.
        Assert.InRange(ambient.time, 0.5f, 1.5f);
    }
}
