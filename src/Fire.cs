/*
 * Turns fire requests flagged in UIControl into bullets and missiles spawned at this object's
 * transform. Bullets draw on a shared static count that Start sets to 20. Missiles fire in pairs,
 * tracked by two flags, with a two-second cooldown after each launch.
 */
using UnityEngine;
using UnityEngine.UI;

public class Fire : MonoBehaviour
{
    public GameObject Dino_Muzzle;
    public GameObject Explosion;
    private GameObject player;
    public int Firelength;
    public Transform bullet;
    /// <summary>
    /// Static, so every Fire instance shares this count, and each Start resets it.
    /// </summary>
    public static int BulletNum;
    public int StartBulletCount = 20;
    private bool AddBullets;
    public Rigidbody missile;

    public GameObject Missile1;
    public GameObject Missile2;

    private bool M1Fired;
    private bool M2Fired;
    public static bool MissileAvailable = true;
    public static int MissileCount;
    public bool FireMissile = true;
    public float timer = 2;

	private bool chkbullet = true;

    
    // Use this for initialization
    void Start()
    {
        // The root object is used first to receive the explosion effect, then replaced by the
        // object tagged Player.
        player = transform.root.gameObject;
        player.GetComponent<playerCarControl>().blastEff = Explosion;
        player = GameObject.FindGameObjectWithTag("Player");
        BulletNum = 20;
        MissileAvailable = true;
        MissileCount = 2;
        M1Fired = false;
        M2Fired = false;
    }


    // Update is called once per frame
    void Update()
    {
        // Clearing both flags lets another pair fire, but only while MissileAvailable is still
        // true.
        if (M1Fired && M2Fired && MissileAvailable == true)
        {
            M1Fired = false;
            M2Fired = false;
        }
        if (FireMissile == false) 
        {
            // Starting from 2, firing resumes once about two seconds of frame time have passed,
            // and the timer resets to 2.
            timer -= Time.deltaTime;
            if (timer < 0)
            {
                FireMissile = true;
                timer = 2;
            }
        }
        if (UIControl.Firing && BulletNum > 0)
        {
            Instantiate(bullet, transform.position, transform.rotation);

            Dino_Muzzle.SetActive(true);
            BulletNum--;
            // Clearing the request limits each press to one bullet.
            UIControl.Firing = false;
        }
        else
        {
            Dino_Muzzle.SetActive(false);
        }
        if (UIControl.FireMissile)
        {
            // The request is consumed even when the cooldown or availability blocks the launch.
            UIControl.FireMissile = false;
            if (FireMissile == true && MissileAvailable == true)
            {
                if (!M1Fired && !M2Fired)
                {
                    Instantiate(missile, transform.position, transform.rotation);
                    M1Fired = true;
                    MissileCount--;
                }
                else if (M1Fired && !M2Fired)
                {
                    Instantiate(missile, transform.position, transform.rotation);
                    M2Fired = true;
                    MissileCount--;
                }
                // Starting from MissileCount 2, two launches bring it to 0, which disables
                // missiles.
                if (MissileCount <= 0)
                {
                    MissileAvailable = false;
                }
                audio.Play();
                FireMissile = false;
            }
        }
    }




}
