/*
 * Checks the achievement component against a SteamAPI whose client, login flag and achievement
 * table the tests set directly. SignIn seeds the five achievement names, and Unlocked returns,
 * sorted by name, only those marked both set and stored, so an achievement counts once it has been
 * written through. The tests raise the component's flags and step frames, covering a login that
 * comes late, a client that is not running, a second copy that is destroyed, and a match in which
 * a knockout early in a round sets the Whoops flag.
 */
using System.Linq;
using Steamworks;
using UnityEngine;
using Xunit;

// Issue: Steam achievements.
public class SteamTests : EngineTest
{
    static readonly string[] Names = { "ACH_BOMB", "ACH_LEMON", "ACH_WHOOPS", "ACH_DESTRUCTIVE", "ACH_HASHA" };

    static void SignIn(bool running = true, bool loggedOn = true)
    {
        SteamAPI.ClientRunning = running;
        SteamAPI.LoggedOn = loggedOn;
        foreach (string n in Names) SteamAPI.Achievements[n] = new SteamAchievement();
    }

    static string[] Unlocked() => SteamAPI.Achievements.Where(p => p.Value.Set && p.Value.Stored).Select(p => p.Key).OrderBy(n => n).ToArray();

    [Fact]
    public void FlagsUnlockTheirAchievementsOnceStatsArrive()
    {
        SignIn();
        var cheeves = new GameObject("Steam").AddComponent<SteamCheeves>();
        Step(3);
        cheeves.Cheeve_Whoops = true;
        cheeves.Cheeves_Hasha = true;
        Step(2);
        Assert.Equal(new[] { "ACH_HASHA", "ACH_WHOOPS" }, Unlocked());
        // Cheeve_YelSnow unlocks ACH_LEMON, the one name not set by any other flag, as the next
        // assert shows.
        cheeves.Cheeve_Bomb = cheeves.Cheeve_YelSnow = cheeves.Cheeve_Destructive = true;
        Step(2);
        Assert.Equal(new[] { "ACH_BOMB", "ACH_DESTRUCTIVE", "ACH_HASHA", "ACH_LEMON", "ACH_WHOOPS" }, Unlocked());
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void FlagsSetBeforeStatsArriveWaitForThem()
    {
        // Logged off: no request is accepted, so nothing unlocks until the user logs on.
        SignIn(loggedOn: false);
        var cheeves = new GameObject("Steam").AddComponent<SteamCheeves>();
        cheeves.Cheeve_Bomb = true;
        Step(5);
        Assert.Empty(Unlocked());
        // The Bomb flag stays raised through the logged-off frames and unlocks within three frames
        // of logging on.
        SteamAPI.LoggedOn = true;
        Step(3);
        Assert.Equal(new[] { "ACH_BOMB" }, Unlocked());
    }

    [Fact]
    public void WithoutTheClientNothingHappensAndASecondCopyGoes()
    {
        SignIn(running: false);
        var first = new GameObject("Steam").AddComponent<SteamCheeves>();
        first.Cheeve_Whoops = true;
        Step(3);
        Assert.Empty(Unlocked());
        Assert.Empty(Debug.Errors);

        var second = new GameObject("Steam2").AddComponent<SteamCheeves>();
        Step();
        // Unity's overloaded equality makes a destroyed component compare equal to null, so this
        // checks that the second copy was destroyed and the instance still refers to the first.
        Assert.True(second == null);
        Assert.Same(first, SteamCheeves.instance);
    }

    [Fact]
    public void AKnockoutInTheFirstFiveSecondsUnlocksWhoops()
    {
        SignIn();
        var m = new MatchScene(Gamemodes.Round, 2, gm => gm.roundEndDelay = gm.resultsDelay = 0.5f,
            PlayerCharacter.Ninja, PlayerCharacter.Mecha, PlayerCharacter.Sports);
        Step(3);
        // Five seconds pass before fighter 2 falls, so the flag stays down. Fighter 1's fall then
        // ends the round, loads reaches 2 once the round restarts, and a fall three frames into
        // the new round sets Whoops and unlocks it.
        StepSeconds(5f);
        m.Fighter(2).transform.position = new Vector3(0, -10);
        Step(3);
        Assert.False(SteamCheeves.instance.Cheeve_Whoops);
        m.Fighter(1).transform.position = new Vector3(0, -10);
        StepSeconds(1.5f);
        Assert.Equal(2, m.loads);
        Assert.Empty(Unlocked());
        Step(3);
        m.Fighter(2).transform.position = new Vector3(0, -10);
        Step(3);
        Assert.True(SteamCheeves.instance.Cheeve_Whoops);
        Assert.Equal(new[] { "ACH_WHOOPS" }, Unlocked());
        Assert.Empty(Debug.Errors);
    }
}
