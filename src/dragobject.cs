/*
 * Controls the player ship: it keeps the weapon matching the static count level active, plays a
 * shot sound every 0.14 real seconds, and loses health when enemy triggers touch it. Awake starts
 * a 3-second spawn shield in sheildpower, which the damage handler checks before subtracting;
 * Update later holds that shield on whenever restart.pausego is false. Each hit flashes the sprite
 * red and shows remaining health as a percentage for two seconds, and at zero the ship's parent
 * object is destroyed. Touch and pointer helpers move the ship from screen input, and count 4
 * fires a one-off laser.
 */
using Sirenix.OdinInspector;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using UnityEngine;
using UnityEngine.UI;
using DigitalRubyShared;
using DG.Tweening;
public class dragobject : MonoBehaviour
{
    public float buletspeed;
    private float dist;
    private Vector3 v3Offset;
    /// <summary>
    /// Static weapon level: Startnow maps 1–3 to bulit[0]–bulit[2], and Update treats 4 as a laser
    /// request. Being static it outlives the ship, hence the resets to 1 in Awake and Start.
    /// </summary>
    public static int count = 1;
    private Ray ray;
    private Vector3 v3Pos;
    private Plane plane;
    private Vector3 pos;
    private Vector2 max, min;
    private float speed = 0.05f;
    public GameObject dieexplosion;
    public bool sheildpower;
    public GameObject sheild;
    public int incbulit;
    private int rocketcount;
    private bool laseractive;
    /// <summary>
    /// Static, so other scripts read the same health; Start sets it to maxHealth.
    /// </summary>
    public static int playerhealth;
    public AudioClip laser;
    public AudioClip coinCollectionSound;
    public AudioSource src;
    private Vector2 inpos;
    private bool dragmove;
    private bool laserstop;
    private float playerBulletVolume = 0.5f;
    private float starCollectionVolume = 1f;
    private float powerUpsCollectionVolume = 1f;
    public AudioClip powerUpSound;
    #region object pool
    private GameObject pooledobject;
    public int pooledamount = 20;
    public bool willgrow = true;
    public List<GameObject> poolobjects;
    public GameObject[] bulit;
    private int j;
    #endregion
    #region player Health Percentage
    /// <summary>
    /// Enemy contact costs 30 and enemy shots cost 10, so from 50 one contact leaves 20 (40 %) and
    /// five shots end the ship.
    /// </summary>
    private int maxHealth = 50;
    private float healthPercentage;
    private TextMesh playerHealthPercentageText;
    private float healthTextTime = 2;
    
    #endregion
    #region player Damage Animation

    private SpriteRenderer shipView;
    private Color initialShipColor;
    #endregion
    private void Awake()
    {
        shipView = GetComponent<SpriteRenderer>();
        initialShipColor = shipView.color;
        count = 1;
        // The spawn shield starts in Awake, before any trigger can reach the ship.
        StartCoroutine("startcollisionoff");
    }

    // Start is called before the first frame update
    void Start()
    {
        Startnow();
        playerhealth = maxHealth;

        playerHealthPercentageText = GetComponentInChildren<TextMesh>();
        HidePlayerHealthText();

        pos = transform.position;
        count = 1;
        src = gameObject.GetComponent<AudioSource>();
        dragmove = false;
        StartCoroutine("bulletsound");
    }
    public void Startnow()
    {
        // Leaves exactly one of the three weapon objects active; any count outside 1–3 changes
        // nothing.
        if (count == 1)
        {
            bulit[0].gameObject.SetActive(true);
            bulit[1].gameObject.SetActive(false);
            bulit[2].gameObject.SetActive(false);
        }
        if (count == 2)
        {
            bulit[0].gameObject.SetActive(false);
            bulit[1].gameObject.SetActive(true);
            bulit[2].gameObject.SetActive(false);
        }
        if (count == 3)
        {
            bulit[0].gameObject.SetActive(false);
            bulit[1].gameObject.SetActive(false);
            bulit[2].gameObject.SetActive(true);
        }
    }
    System.Collections.IEnumerator startcollisionoff()
    {
        // Damage is ignored while this is true. The wait is real time, so slow motion does not
        // lengthen the shield.
        sheildpower = true;
        yield return new WaitForSecondsRealtime(3.0f);
        sheildpower = false;
        StopCoroutine("startcollisionoff");
    }
    private void OnMouseUp()
    {
    }
    private void OnMouseDown1()
    {
        // Builds a plane through the ship facing the camera and stores the offset from the
        // pointer's hit point, which OnMouseDrag1 adds back so the ship does not jump to the
        // pointer.
        plane.SetNormalAndPosition(Camera.main.transform.forward, transform.position);
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        float dis;
        plane.Raycast(ray, out dis);
        v3Offset = transform.position - ray.GetPoint(dis);

    }
    private void OnMouseDrag1()
    {
        // Restores normal speed as soon as the ship is dragged.
        Time.timeScale = 1f;
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        float dis;
        plane.Raycast(ray, out dis);
        Vector3 v3Pos = ray.GetPoint(dis);
        v3Pos.y += 0.4f;
        // The 1.1 scale makes the ship travel a little farther than the pointer: a hit at x 2 puts
        // it at 2.2 plus the stored offset, and the 0.4 raise becomes 0.44.
        transform.position = (v3Pos * 1.1f) + v3Offset;
        pos = transform.position;
    }

    System.Collections.IEnumerator rocketgo()
    {
        yield return new WaitForSecondsRealtime(0.5f);
        // rocketcount rises before the check, so firing stops once it reaches 20. Rockets come 0.5
        // real seconds apart, tilted up to 20 degrees either way.
        rocketcount++;
        Instantiate(bulit[2], transform.position, Quaternion.Euler(0, 0, Random.Range(-20f, 20f)));

        if (rocketcount < 20)
        {
            StartCoroutine("rocketgo");
        }
        else
        {
            StopCoroutine("rocketgo");
        }

    }
    System.Collections.IEnumerator lasergo()
    {
        // One bulit[3] beam spawns after 0.1 s; laseractive clears 6 real seconds after the
        // coroutine began.
        yield return new WaitForSecondsRealtime(0.1f);
        Instantiate(bulit[3], transform.position, Quaternion.identity);
        yield return new WaitForSecondsRealtime(5.9f);
        laseractive = false;
        StopCoroutine("lasergo");


    }
    System.Collections.IEnumerator bulletsound()
    {
        // Restarts itself every pass, so the sound repeats for as long as the ship exists, even at
        // timeScale 0, where Update mutes it instead.
        yield return new WaitForSecondsRealtime(0.14f);
        src.PlayOneShot(laser,playerBulletVolume);
        StartCoroutine("bulletsound");
    }
    void Update()
    {

        // A timeScale at or below 0.01 counts as paused and is muted, while the 0.2 slow motion
        // stays audible.
        if (Time.timeScale <= 0.01)
        {
            src.mute = true;
        }
        else
        {
            src.mute = false;
        }


        inpos = Input.mousePosition;
        // A pickup that raises count to 4 fires the laser once and drops back to 3. Startnow is
        // not rerun, so the active weapon object stays as it was.
        if (count == 4)
        {
            StartCoroutine("lasergo");
            laseractive = true;
            count = 3;
        }

        // While pausego is false the shield is reasserted every frame, so once the victory
        // sequence clears pausego the ship takes no damage.
        if (restart.pausego == false)
        {
            sheildpower = true;


        }

    }
    void repositioning()
    {
        // Only x is clamped, to -4..4 world units; y is left as it is.
        min = Camera.main.ViewportToWorldPoint(new Vector2(0, 0));
        max = Camera.main.ViewportToWorldPoint(new Vector2(1, 1));
        Vector2 pos = transform.position;
        pos.x = Mathf.Clamp(pos.x, -4.0f, 4.0f);
        transform.position = pos;

    }
    void move()
    {
        // Follows the first touch: the pointer ray hits the ship's plane, and the point is raised
        // 1.6 units so the ship sits above the finger.
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                Touch touch = Input.GetTouch(0);
                ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                Vector2 touchDeltaPosition = Input.GetTouch(0).deltaPosition;
                float dis;
                plane.Raycast(ray, out dis);
                v3Pos = ray.GetPoint(dis);
                v3Pos.y += 1.6f;
                // Vertical tracking happens only for touches between 1/14 and 1/1.4 of the screen
                // height from the bottom; on a 1400-pixel screen that is 100 to 1000 pixels.
                // Outside that band only x follows.
                if (touch.position.y > UnityEngine.Screen.height / 14)
                {
                    if (touch.position.y < Screen.height / 1.4)
                    {
                        // Mathf.Lerp clamps its factor to 1, so at 50 fps or slower (deltaTime
                        // 0.02 or more) the ship snaps to the target, while at 100 fps it covers
                        // half the gap.
                        pos.y = Mathf.Lerp(pos.y, touchDeltaPosition.y + v3Pos.y, Time.deltaTime * 50);

                    }
                }
                pos.x = Mathf.Lerp(pos.x, touchDeltaPosition.x + v3Pos.x, Time.deltaTime * 50);

                transform.position = pos;

            }
        }


        if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended)
        {
            dragmove = false;

        }
    }

    void moveplayer()
    {
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                // Clamps to -4..4 by -7..7.5 before translating, so this frame's move may leave
                // the bounds until the next move pulls it back. A 20-pixel swipe moves 1 unit.
                Vector2 touchDeltaPosition = Input.GetTouch(0).deltaPosition;
                Vector2 pos = transform.position;
                pos.x = Mathf.Clamp(pos.x, -4.0f, 4.0f);
                pos.y = Mathf.Clamp(pos.y, -7f, 7.5f);
                transform.position = pos;
                transform.Translate(touchDeltaPosition.x * speed, touchDeltaPosition.y * speed, 0);

            }
        }


    }
    void OnTriggerEnter2D(Collider2D col)
    {
        // Enemy bodies cost 30; the check below covers enemybullet1, enemy1 and boss1 at 10 each.
        // Both are skipped while sheildpower is true.
        if (col.gameObject.tag == "enemy" && !sheildpower)
        {
            playerhealth = playerhealth - 30;
            ShowPlayerDamage();
            CalculateHealthPercentage();
            ShowHealthPercentage();
        }
        if (col.gameObject.tag == "enemybullet1" || col.gameObject.tag == "enemy1" || col.gameObject.tag == "boss1")
        {
            if (!sheildpower)
            {
                playerhealth = playerhealth - 10;
                ShowPlayerDamage();
                CalculateHealthPercentage();
                ShowHealthPercentage();
                // Hit enemybullet1 and enemy1 objects are deactivated, while a boss1 collider
                // stays active.
                if (col.gameObject.tag == "enemybullet1" || col.gameObject.tag == "enemy1" || col.gameObject.tag == "enemy")
                {
                    if (!sheildpower)
                    {
                        col.gameObject.SetActive(false);
                    }
                }

            }
        }
        // Checked on every trigger entry, even one that did no damage. The whole parent object is
        // destroyed, so the ship must sit under one.
        if (playerhealth <= 0)
        {
            Instantiate(dieexplosion, transform.position, Quaternion.identity);
            Destroy(this.gameObject.transform.parent.gameObject);
        }


    }

    void sheilld()
    {
        // When shielded, only the PolygonCollider2D is turned off; otherwise whichever Collider2D
        // GetComponent returns first is turned on.
        if (sheildpower)
        {
            print("collider off");
            gameObject.GetComponent<PolygonCollider2D>().enabled = false;
        }
        else
        {
            gameObject.GetComponent<Collider2D>().enabled = true;
        }
    }

    public void PlayCoinCollectionSound()
    {
        src.PlayOneShot(coinCollectionSound, starCollectionVolume);
    }
    public void PlayPowerUpCollectionSound()
    {
        src.PlayOneShot(powerUpSound, powerUpsCollectionVolume);
    }

    private void CalculateHealthPercentage()
    {
        // Integer division before the float store: 20 * 100 / 50 gives 40, and health of -10 gives
        // -20.
        healthPercentage = playerhealth * 100 / maxHealth;
    }
    private void ShowHealthPercentage()
    {
        SetPlayerHealthText();
        ShowPlayerHealthText();
        // Each hit starts its own hide timer, so an earlier timer can hide the text less than two
        // seconds after a later hit.
        StartCoroutine(WaitBeforeHidingText(healthTextTime));
    }
    private void SetPlayerHealthText()
    {
        playerHealthPercentageText.text = healthPercentage.ToString()+"%";
    }
    private void ShowPlayerHealthText()
    {
        playerHealthPercentageText.gameObject.SetActive(true);
    }
    private System.Collections.IEnumerator WaitBeforeHidingText(float time)
    {
        yield return new WaitForSecondsRealtime(time);
        HidePlayerHealthText();
    }
    private void HidePlayerHealthText()
    {
        playerHealthPercentageText.gameObject.SetActive(false);
    }
    private void ShowPlayerDamage()
    {
        // Flashes red over 0.1 s, then returns to the colour captured in Awake over 0.15 s.
        Sequence showDamageSequence = DOTween.Sequence();
        showDamageSequence
            .Append(shipView.DOColor(Color.red, 0.1f))
            .Append(shipView.DOColor(initialShipColor, 0.15f));
    }

}
