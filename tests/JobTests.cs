using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using GooglePlayGames;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One test a job of ../shared/JOBS.md, then the rules that the jobs rest on, in the example's
// scenes. Each test starts signed out, with nothing saved and nothing pressed.
public class JobTests
{
    readonly StringWriter console = new StringWriter();

    /// <summary>
    /// xUnit builds a new instance for each test, so this runs before every test. The fresh
    /// platform starts unauthenticated.
    /// </summary>
    public JobTests()
    {
        PlayerPrefs.DeleteAll();
        PlayGamesPlatform.Instance = new PlayGamesPlatform();
        UIControl.Firing = UIControl.FireMissile = false;
        Console.SetOut(console);
    }

    static Fire Road()
    {
        // One 0.1-second step lets the gun finish its setup before the test reads it.
        Fire gun = Host.Road();
        Engine.Step(0.1f);
        return gun;
    }

    // Steps a frame, after a missile press or not, and counts the missiles in flight.
    static int Missiles(bool press, float seconds)
    {
        // The |= only adds a press. Passing false never clears a flag that Fire has not yet
        // consumed.
        UIControl.FireMissile |= press;
        Engine.Step(seconds);
        return Host.Clones("Missile").Length;
    }

    // Launches a missile once the cooldown is over, and hits the car of this tag with it.
    static GameObject[] Hit(string tag)
    {
        // A 2.5-second step is longer than the cooldown that the missile test shows, so this press
        // launches a missile.
        Missiles(true, 2.5f);
        return Host.Hit(tag);
    }

    static LeaderboardAchievement Menu()
    {
        LeaderboardAchievement menu = Host.Menu();
        Engine.Step(0.1f);
        return menu;
    }

    [Fact]
    public void GunSetUpHandsTheCarItsExplosionAndLoadsTheGun()
    {
        Fire gun = Road();
        Assert.Same(gun.Explosion, GameObject.FindGameObjectWithTag("Player").GetComponent<playerCarControl>().blastEff);
        // Setup gives a full load of 20 bullets and 2 missiles.
        Assert.Equal((20, 2), (Fire.BulletNum, Fire.MissileCount));
    }

    [Fact]
    public void GunFiresOneBulletAPressUntilItIsEmpty()
    {
        Fire gun = Road();
        UIControl.Firing = true;
        Engine.Step(0.1f);
        GameObject bullet = Assert.Single(Host.Clones("Bullet"));
        Assert.Equal((gun.transform.position, gun.transform.rotation), (bullet.transform.position, bullet.transform.rotation));
        Assert.Equal((true, 19), (gun.Dino_Muzzle.activeSelf, Fire.BulletNum));
        Engine.Step(0.1f);
        // The flag is not set again here, so no second bullet comes, and the muzzle flash is off
        // one frame later.
        Assert.Equal((false, 1), (gun.Dino_Muzzle.activeSelf, Host.Clones("Bullet").Length));
        // Only 19 bullets remain for 20 presses, so the last press fires nothing and the count
        // stays at 20.
        for (int press = 0; press < 20; press++)
        {
            UIControl.Firing = true;
            Engine.Step(0.1f);
        }
        Assert.Equal((false, 0, 20), (gun.Dino_Muzzle.activeSelf, Fire.BulletNum, Host.Clones("Bullet").Length));
    }

    [Fact]
    public void MissilesLaunchTwiceWithACooldownAndDropOtherPresses()
    {
        Fire gun = Road();
        Assert.Equal(1, Missiles(true, 0.1f));
        Assert.Equal(gun.transform.position, Host.Clones("Missile")[0].transform.position);
        Assert.True(gun.audio.isPlaying);
        // This press comes during the cooldown, so it is dropped rather than saved for later.
        Assert.Equal(1, Missiles(true, 1.5f));
        Assert.Equal(1, Missiles(false, 0.6f));
        Assert.Equal(2, Missiles(true, 0.1f));
        // By now the first missile's three seconds are up and both missiles are spent, so this
        // press launches nothing.
        Assert.Equal(1, Missiles(true, 2.5f));
    }

    [Fact]
    public void MissileFliesAlongItsForwardAndIsGoneAfterThreeSeconds()
    {
        Fire gun = Road();
        Missiles(true, 0.1f);
        GameObject missile = Host.Clones("Missile")[0];
        Engine.Step(0.5f);
        // The expected position is start plus forward times MissileForce times 0.5 seconds.
        // Comparing formatted strings keeps tiny float differences from failing the test.
        Assert.Equal((gun.transform.position + missile.transform.forward * (missile.GetComponent<MissileFire>().MissileForce * 0.5f)).ToString(), missile.transform.position.ToString());
        Assert.Equal(1, Missiles(false, 2.5f));
        // The missile's three-second life ends between these two steps.
        Assert.Equal(0, Missiles(false, 0.1f));
    }

    [Fact]
    public void MissileHitScoresTheCarAndDestroysBoth()
    {
        Road();
        playerCarControl.playerHealth = 50;
        playerCarControl.numberOfRobbers = 3;
        playerCarControl.robbersEliminated = 0;
        GameObject[] both = Hit("EnemyCar");
        // An enemy hit gives +15 health (50 to 65), one fewer robber (3 to 2) and one more
        // eliminated (0 to 1).
        Assert.Equal((65, 2, 1), (playerCarControl.playerHealth, playerCarControl.numberOfRobbers, playerCarControl.robbersEliminated));
        Assert.Equal(0, both[0].GetComponent<ParticleSystem>().emissionRate);
        Assert.Equal(both[1].transform.position, Assert.Single(Host.Clones("Explosion")).transform.position);
        Assert.Empty(Engine.Objects.Intersect(both));
        // A traffic car hit costs 10 health: 65 becomes 55.
        both = Hit("trafficCar");
        Assert.Equal(55, playerCarControl.playerHealth);
        Assert.Empty(Engine.Objects.Intersect(both));
    }

    [Fact]
    public void MissileHitCapsHealthKeepsRobbersAtZeroAndIgnoresOtherTags()
    {
        Road();
        playerCarControl.playerHealth = 95;
        playerCarControl.numberOfRobbers = 0;
        Hit("EnemyCar");
        // 95 plus 15 is capped at 100, and the robber count does not go below 0.
        Assert.Equal((100, 0), (playerCarControl.playerHealth, playerCarControl.numberOfRobbers));
        // A Player-tagged target leaves both objects alive and health unchanged.
        Assert.Equal(2, Engine.Objects.Intersect(Hit("Player")).Count());
        Assert.Equal(100, playerCarControl.playerHealth);
    }

    [Fact]
    public void FirstLaunchSignsInThroughPlayGamesOnlyOnce()
    {
        Menu();
        Assert.Same(PlayGamesPlatform.Instance, Social.Active);
        // OnceOnly is saved as 1 after sign-in, so the second load with a fresh platform does not
        // sign in.
        Assert.Equal((true, 1), (Social.localUser.authenticated, PlayerPrefs.GetInt("OnceOnly")));
        PlayGamesPlatform.Instance = new PlayGamesPlatform();
        Menu();
        Assert.False(Social.localUser.authenticated);
    }

    [Fact]
    public void ReachedAchievementsAreReportedWithTheirMarkers()
    {
        PlayerPrefs.SetInt("Robbers", 30);
        PlayerPrefs.SetInt("Distance", 6000);
        PlayerPrefs.SetString("UnlockedLevel2", "True");
        PlayerPrefs.SetString("UnlockedLevel3", "True");
        PlayerPrefs.SetString("BeatGame", "True");
        Menu();
        // 30 robbers reaches the 10 and 25 marks but not 50. A distance of 6000 reaches 2 km and 5
        // km.
        Assert.Equal(new[] { "robbers10AID", "robbers25AID", "distance2KmAID", "distance5KmAID", "level1ClearedAID", "level2ClearedAID", "level6ClearedAID" }, PlayGamesPlatform.Instance.Achievements);
        // A marker of "done" is stored only for achievements that were reported.
        Assert.Equal(("done", ""), (PlayerPrefs.GetString("Robbers25"), PlayerPrefs.GetString("Robbers50")));
    }

    [Fact]
    public void AchievementsAreReportedOnlyWhileSignedInAndOnce()
    {
        PlayerPrefs.SetInt("OnceOnly", 1);
        PlayerPrefs.SetInt("Robbers", 10);
        Menu();
        // While signed out, nothing is reported and no marker is written.
        Assert.Equal("", PlayerPrefs.GetString("Robbers10"));
        Social.localUser.Authenticate(success => { });
        Engine.Step(0.1f);
        Engine.Step(0.1f);
        // After sign-in, two frames report the achievement once, because its marker stops a
        // repeat.
        Assert.Single(Regex.Matches(console.ToString(), "ReportProgress"));
    }

    [Fact]
    public void ScoresArePostedOnTheFirstFrameSignedIn()
    {
        PlayerPrefs.SetInt("MaxRobbersEliminated", 12);
        PlayerPrefs.SetInt("MaxEndlessDistance", 8000);
        PlayerPrefs.SetInt("TimeToDistance", 410);
        Menu();
        Assert.Equal(new Dictionary<string, long> { ["maxRobbersLID"] = 12, ["maxDistanceLID"] = 8000, ["minTimeTo10KmLID"] = 410 }, PlayGamesPlatform.Instance.Scores);
    }

    [Fact]
    public void ScoresArePostedOncePerMenuLoadAndTimeOnlyBetween0And10000()
    {
        // A time of 10000 lies outside the posting range.
        PlayerPrefs.SetInt("TimeToDistance", 10000);
        Menu();
        PlayerPrefs.SetInt("MaxRobbersEliminated", 20);
        PlayerPrefs.SetInt("TimeToDistance", 0);
        Engine.Step(0.1f);
        // A value changed after the first signed-in frame is not posted again during the same menu
        // load.
        Assert.Equal(0, PlayGamesPlatform.Instance.Scores["maxRobbersLID"]);
        Menu();
        // Neither a time of 10000 nor a time of 0 reached the time board.
        Assert.Equal(new Dictionary<string, long> { ["maxRobbersLID"] = 20, ["maxDistanceLID"] = 0 }, PlayGamesPlatform.Instance.Scores);
    }

    [Theory]
    [InlineData(0.8f, "achievements")]
    [InlineData(0.9f, "leaderboards")]
    public void IconSignsInThenShowsItsUI(float x, string ui)
    {
        PlayerPrefs.SetInt("OnceOnly", 1);
        Menu();
        // Clicks one pixel inside an icon whose corner is at x of the width and 5% of the height.
        // Here 0.8 is achievements and 0.9 is leaderboards.
        Engine.Click(Screen.width * x + 1, Screen.height * 0.05f + 1);
        Engine.Step(0.1f);
        Assert.Contains($"[Play Games] {ui}:", console.ToString());
    }

    [Fact]
    public void IconsWaitForTheMainScreen()
    {
        PlayerPrefs.SetInt("OnceOnly", 1);
        // With mainScreen off, the click is ignored and sign-in never starts.
        Menu().mainScreen = false;
        Engine.Click(Screen.width * 0.8f + 1, Screen.height * 0.05f + 1);
        Engine.Step(0.1f);
        Assert.False(Social.localUser.authenticated);
    }
}
