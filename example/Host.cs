// The host's part, which Unity plays in the game: it builds the scenes with the values that their
// inspectors would set, steps frames, and plays the player's presses, collisions and clicks,
// printing what the scripts did.
using System;
using System.Linq;
using UnityEngine;

public static class Host
{
    /// <summary>
    /// Set by each Road call and read by Step for the muzzle flash and audio, so Road must run
    /// before the first Step.
    /// </summary>
    static Fire gun;
    /// <summary>
    /// Running sum of the seconds given to Step, printed as the timestamp. Road does not reset it,
    /// so the lines after the restart keep counting from where the first road stopped.
    /// </summary>
    static float time;

    // The road: the player car with its gun, the prefabs that the gun clones, an enemy car and a
    // traffic car.
    public static Fire Road()
    {
        // Emptying the scene list drops the previous road's objects. The static fields of
        // playerCarControl and UIControl are not touched here, so they carry over into the
        // restarted level.
        Engine.Objects.Clear();
        var car = new GameObject("PlayerCar") { tag = "Player" };
        car.AddComponent<playerCarControl>();
        var gunObject = new GameObject("Gun");
        gunObject.transform.parent = car.transform;
        gunObject.transform.position = new Vector3(0, 1, 2);
        // A unit quaternion turning about y: forward works out to (0.96, 0, 0.28), so the gun
        // faces mostly along x.
        gunObject.transform.rotation = new Quaternion(0, 0.6f, 0, 0.8f);
        gunObject.AddComponent<AudioSource>();
        gun = gunObject.AddComponent<Fire>();
        gun.Dino_Muzzle = new GameObject("MuzzleFlash");
        gun.Dino_Muzzle.transform.parent = gunObject.transform;
        // The same inactive object is given to the gun here and to the missile's MissileFire
        // below.
        gun.Explosion = Prefab("Explosion");
        gun.bullet = Prefab("Bullet").transform;
        GameObject missile = Prefab("Missile");
        // Fire holds the missile's Rigidbody, not its game object. Instantiate returns the clone's
        // matching Rigidbody.
        gun.missile = missile.AddComponent<Rigidbody>();
        MissileFire flight = missile.AddComponent<MissileFire>();
        flight.MissileForce = 40;
        // The smoke is a component on the missile itself, so cloning points each clone's
        // SmokePrefab at that clone's own ParticleSystem.
        flight.SmokePrefab = missile.AddComponent<ParticleSystem>();
        flight.Explosion = gun.Explosion;
        // These tags are the ones Main passes to Hit, including the lower-case first letter of
        // trafficCar.
        new GameObject("EnemyCar") { tag = "EnemyCar" }.transform.position = new Vector3(30, 0, 12);
        new GameObject("TrafficCar") { tag = "trafficCar" }.transform.position = new Vector3(-3, 0, 40);
        return gun;
    }

    /// <summary>
    /// Starting inactive keeps a prefab out of FindGameObjectWithTag. Its clones are named with
    /// "(Clone)" appended, which is what Clones matches on.
    /// </summary>
    static GameObject Prefab(string name)
    {
        var prefab = new GameObject(name);
        prefab.SetActive(false);
        return prefab;
    }

    // The main menu. Each ID is its field's name; the skin is a blank placeholder.
    public static LeaderboardAchievement Menu()
    {
        Engine.Objects.Clear();
        var menu = new GameObject("MainMenu").AddComponent<LeaderboardAchievement>();
        // Every public string field is set to its own name, so a field named X holds "X".
        foreach (var id in typeof(LeaderboardAchievement).GetFields().Where(f => f.FieldType == typeof(string)))
        {
            id.SetValue(menu, id.Name);
        }
        // Custom styles at indexes 0 through 22 exist, all empty.
        menu.mainMenuSkin = new GUISkin { customStyles = Enumerable.Range(0, 23).Select(i => new GUIStyle()).ToArray() };
        return menu;
    }

    /// <summary>
    /// Matches exact names only, so "Bullet" finds "Bullet(Clone)" but never the prefab itself.
    /// </summary>
    public static GameObject[] Clones(string name) => Engine.Objects.Where(o => o.name == name + "(Clone)").ToArray();

    /// <summary>
    /// Gives an empty string when there are no clones.
    /// </summary>
    static string Positions(string name) => string.Join(" ", Clones(name).Select(o => o.transform.position));

    // Steps one frame after the player's action, a press of the HUD's fire or missile button or
    // none, and prints the gun's state.
    static void Step(float seconds, string action)
    {
        // The |= only sets flags and never clears them, so a flag that was not cleared stays set
        // through "no press" frames.
        UIControl.Firing |= action == "fire";
        UIControl.FireMissile |= action == "missile";
        Engine.Step(seconds);
        time += seconds;
        Console.WriteLine($"{time,3:F1} s {action,-11} BulletNum {Fire.BulletNum}, flash {gun.Dino_Muzzle.activeSelf}, MissileCount {Fire.MissileCount}, sound {gun.audio.isPlaying}, bullets {Clones("Bullet").Length}; missiles {Positions("Missile")}");
    }

    // Delivers the newest missile's collision with the car of this tag; returns the two.
    public static GameObject[] Hit(string tag)
    {
        // Last throws if no missile clone exists, so every Hit must follow a missile press.
        GameObject missile = Clones("Missile").Last(), car = GameObject.FindGameObjectWithTag(tag);
        // Calls OnCollisionEnter on each script of the missile, with the car as the other object.
        missile.SendMessage("OnCollisionEnter", new Collision(car));
        // The "in the scene" value shows whether the scripts removed the car from Engine.Objects.
        Console.WriteLine($"missile hits {tag} at {car.transform.position}: playerHealth {playerCarControl.playerHealth}, numberOfRobbers {playerCarControl.numberOfRobbers}, robbersEliminated {playerCarControl.robbersEliminated}; {tag} in the scene {Engine.Objects.Contains(car)}, missiles {Positions("Missile")}, explosions {Positions("Explosion")}");
        return new[] { missile, car };
    }

    static void Main()
    {
        Road();
        Step(0.1f, "first frame");
        Console.WriteLine($"the car's blastEff is the gun's Explosion: {GameObject.FindGameObjectWithTag("Player").GetComponent<playerCarControl>().blastEff == gun.Explosion}");
        Step(0.1f, "fire");
        Step(0.1f, "fire");
        Step(0.1f, "fire");
        Console.WriteLine($"bullets {Positions("Bullet")}, the gun {gun.transform.position}");
        Step(0.1f, "no press");
        Step(0.5f, "missile");
        Step(0.5f, "no press");
        Step(0.5f, "missile");
        Step(1.0f, "no press");
        Step(0.5f, "missile");
        Step(1.0f, "no press");
        Step(0.5f, "missile");
        // Known values set just before the hit, so the printed line shows how the collision
        // changed them.
        playerCarControl.playerHealth = 90;
        playerCarControl.numberOfRobbers = 3;
        Hit("EnemyCar");

        Console.WriteLine("the level restarts");
        // Rebuilding also replaces gun, so later Steps report the new road's gun.
        Road();
        Step(0.1f, "first frame");
        Step(0.1f, "missile");
        Hit("trafficCar");

        Console.WriteLine("the main menu on a first launch, after play that saved 30 robbers, 6 km and level 3 unlocked");
        // Saved before Menu so they are in place when the menu's scripts first run, at the next
        // Engine.Step.
        PlayerPrefs.SetInt("Robbers", 30);
        PlayerPrefs.SetInt("Distance", 6000);
        PlayerPrefs.SetString("UnlockedLevel2", "True");
        PlayerPrefs.SetString("UnlockedLevel3", "True");
        PlayerPrefs.SetInt("MaxRobbersEliminated", 30);
        PlayerPrefs.SetInt("MaxEndlessDistance", 6000);
        PlayerPrefs.SetInt("TimeToDistance", 410);
        Menu();
        Engine.Step(0.1f);
        Engine.Step(0.1f);
        Console.WriteLine($"signed in {Social.localUser.authenticated}, OnceOnly {PlayerPrefs.GetInt("OnceOnly")}, Robbers25 {PlayerPrefs.GetString("Robbers25")}, Robbers50 \"{PlayerPrefs.GetString("Robbers50")}\"");
        Console.WriteLine("click on the achievements icon, then on the leaderboard icon");
        // The click lands at (1537, 55), one pixel inside a point at 80% of the width and 5% of
        // the height. Engine.Step clears it at the end of the frame, so a missed click does not
        // carry over.
        Engine.Click(Screen.width * 0.8f + 1, Screen.height * 0.05f + 1);
        Engine.Step(0.1f);
        Engine.Click(Screen.width * 0.9f + 1, Screen.height * 0.05f + 1);
        Engine.Step(0.1f);
    }
}
