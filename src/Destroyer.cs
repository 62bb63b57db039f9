/*
 * Drives one enemy, or the boss when enemey4 is set. count holds health, and realtime coroutines
 * chosen by the enemey flags fire bullets. Each FixedUpdate checks the bottom edge, then death,
 * then moves the object. Trigger handlers subtract damage by the hitting object's tag and
 * recompute calccount (count over its starting value), which sizes the health bar and drives the
 * boss's ten-percent explosions. A death spawns explosions and stars and adds to playerenter's
 * static enemy and score totals; a boss death also hands control to the Canvas's GamePlayUIManger
 * for the victory sequence.
 */
using DigitalRubyShared;
using Sirenix.OdinInspector;
using UnityEngine;

public class Destroyer : MonoBehaviour
{
    public GameObject bulet;
    /// <summary>
    /// Static, so one flag is shared by every enemy: each Start clears it and any bullet1 hit sets
    /// it.
    /// </summary>
    public static bool go = false;
    /// <summary>
    /// startcount keeps count as it was at Start; calccount is count / startcount, the remaining
    /// health fraction, recomputed on every hit.
    /// </summary>
    private float startcount, calccount;
    public float count;
    public GameObject colorsprite;
    private Vector2 min;
    public GameObject instpoint;
    public GameObject dieexplosion;
    public GameObject starsobject;
    public bool enemey1, enemey2, enemey3, enemey4;
    private Vector2 ypos;
    private Renderer ren;
    public bool movego;
    public bool silvergroup, golden;
    public GameObject bar;
    public float iniwait, afterwait;
    public bool movement;
    public GameObject victor;
    [SerializeField] private float movementSpeed;
    public GamePlayUIManger gamePlayUIManger;

    private int explosionCounter;
    private int bonusStarCounter;
    /// <summary>
    /// Starts above any fraction a hit can produce, so the first ten-percent mark the boss reaches
    /// passes IsExplosionSpawned.
    /// </summary>
    private float healthPercentagePreviousValue = 2f;
    void Start()
    {
        // Every health ratio divides by this copy of the inspector value, so it must be taken
        // before any damage lands.
        startcount = count;
        go = false;
        ren = GetComponent<Renderer>();
        // Only enemey1 starts the repeating shot loop, so that loop's enemey3 branch fires only
        // when enemey1 is also set.
        if (enemey1) StartCoroutine("bulitgo");
        ypos = transform.position;
        if (movement)
        {
            StartCoroutine("movepause");
            // Non-golden enemey1 movers are removed 4.42 s after Start, whether or not they were
            // hit or left the screen.
            if (enemey1 == true && !golden) { Destroy(this.gameObject, 4.42f); }
            if (enemey2) StartCoroutine("enemy2bulit");

        }
        if (enemey4)
        {

            StartCoroutine("bossanime");
            // Unparented so the boss no longer follows its former parent's transform; the
            // Canvas-tagged object must carry GamePlayUIManger for the hand-off in die.
            gameObject.transform.parent = null;
            gamePlayUIManger = GameObject.FindWithTag("Canvas").GetComponent<GamePlayUIManger>();

        }
    }
    private void FixedUpdate()
    {

        // die runs before movement, so an enemy is handled in the step after its health reaches
        // zero.
        offscreen();
        die();
        // Exact timeScale checks give two speeds: at normal speed (and only while restart.pausego
        // is true) movementSpeed plus 0.01 units per physics step, and at 0.2 slow motion a fixed
        // 0.02. Any other scale leaves it still. -transform.up is its own down axis, so a rotated
        // enemy travels at an angle.
        if (Time.timeScale == 1.0f && movego == true && restart.pausego == true)
            transform.Translate(-transform.up * (movementSpeed + 0.01f), Space.World);
        if (Time.timeScale == 0.2f && movego == true)
            transform.Translate(-transform.up * 0.02f, Space.World);


    }
    System.Collections.IEnumerator movepause()
    {
        // Real-time waits, so slow motion does not stretch them. With movego true in the
        // inspector, the enemy moves for iniwait seconds, halts for afterwait seconds, then moves
        // for good.
        yield return new WaitForSecondsRealtime(iniwait);
        movego = false;
        yield return new WaitForSecondsRealtime(afterwait);
        movego = true;
    }
    System.Collections.IEnumerator bossanime()
    {
        // The boss holds still with its Animator off for 1.7 real seconds, then starts animating
        // and firing.
        yield return new WaitForSecondsRealtime(1.7f);
        GetComponent<Animator>().enabled = true;
        StartCoroutine("boss1");
    }
    void offscreen()
    {
        Vector2 min = Camera.main.ViewportToWorldPoint(new Vector2(0, 0));
        // Viewport (0,0) is the camera's bottom-left corner, so the object is removed once its
        // pivot drops below the bottom edge.
        if (transform.position.y < min.y)
        {
            Destroy(this.gameObject);

        }
    }

    System.Collections.IEnumerator enemy2bulit()
    {
        // With integer arguments Random.Range excludes the maximum, so this wait is always one
        // second. Five shots at -180 degrees then follow 1.8 s apart.
        yield return new WaitForSecondsRealtime(Random.Range(1, 2));
        for (int i = 0; i < 5; i++)
        {
            Instantiate(bulet, instpoint.transform.position, Quaternion.Euler(0, 0, -180));
            yield return new WaitForSecondsRealtime(1.8f);
        }

    }
    System.Collections.IEnumerator bulitgo()
    {
        // Each pass waits 2.3–2.7 real seconds, fires, then starts a fresh copy of itself, so
        // firing repeats until the object is destroyed. enemey1 fires one shot between -190 and
        // -171 degrees (integer range). enemey3 fires three: one at the spawn point's own
        // rotation, one at -175 and one at -185.
        yield return new WaitForSecondsRealtime(Random.Range(2.3f, 2.7f));
        if (enemey1)
        {
            Instantiate(bulet, instpoint.transform.position, Quaternion.Euler(0, 0, Random.Range(-190, -170)));
        }

        if (enemey2)
        {

        }
        if (enemey3)
        {
            Instantiate(bulet, instpoint.transform.position, instpoint.transform.rotation);
            Instantiate(bulet, instpoint.transform.position, Quaternion.Euler(0, 0, -175));
            Instantiate(bulet, instpoint.transform.position, Quaternion.Euler(0, 0, -185));

        }
        StartCoroutine(bulitgo());
    }
    System.Collections.IEnumerator boss1()
    {
        // Fires every 0.15 real seconds in two phases keyed to raw count. Above 100 it fires one
        // bullet at a random angle in the 130–220 arc, from a point up to 2 units from the boss.
        // Below 100 it fires a seven-bullet fan from 130 to 220 degrees in 15-degree steps, then
        // pauses one more second. At exactly 100 nothing fires that pass.
        yield return new WaitForSecondsRealtime(0.15f);
        if (enemey4)
        {
            if (count < 100)
            {
                Instantiate(bulet, transform.position, Quaternion.Euler(0, 0, 130));
                Instantiate(bulet, transform.position, Quaternion.Euler(0, 0, 130 + 15));
                Instantiate(bulet, transform.position, Quaternion.Euler(0, 0, 130 + 30));
                Instantiate(bulet, transform.position, Quaternion.Euler(0, 0, 130 + 45));
                Instantiate(bulet, transform.position, Quaternion.Euler(0, 0, 130 + 60));
                Instantiate(bulet, transform.position, Quaternion.Euler(0, 0, 130 + 75));
                Instantiate(bulet, transform.position, Quaternion.Euler(0, 0, 130 + 90));
                yield return new WaitForSecondsRealtime(1);
            }
            if (count > 100)
            {
                Instantiate(bulet, Random.insideUnitSphere * 2 + transform.position, Quaternion.Euler(0, 0, Random.Range(130f, 220f)));
            }

        }
        // Restarts unconditionally, so the pattern runs until the boss is destroyed.
        StartCoroutine(boss1());
    }

    System.Collections.IEnumerator colorchange()
    {
        // Red for 0.03 real seconds, then white; each hit starts its own flash.
        colorsprite.GetComponent<Renderer>().material.color = Color.red;
        yield return new WaitForSecondsRealtime(0.03f);
        colorsprite.GetComponent<Renderer>().material.color = Color.white;

    }
    void Healthbar(float health)
    {
        // Only x follows the health fraction: with startcount 850 and count 425 the bar is half
        // width.
        bar.transform.localScale = new Vector2(health, bar.transform.localScale.y);
    }
    void OnTriggerEnter2D(Collider2D col)
    {
        // Damage by tag: maxattack 50, bullet1 to bullet5 0.75 to 1.75 in 0.25 steps, rocket 4,
        // laser 6 on entry. Projectiles are deactivated on contact; maxattack and laser objects
        // stay active. Death is checked in die on the following FixedUpdate.
        if (col.gameObject.tag == "maxattack")
        {
            StartCoroutine("colorchange");
            count = count - 50;
            calccount = count / startcount;
            Healthbar(calccount);
        }
        else if (col.gameObject.tag == "bullet1")
        {
            col.gameObject.SetActive(false);

            go = true;
            StartCoroutine("colorchange");
            count -= 0.75f;
            calccount = count / startcount;
            Healthbar(calccount);
        }
        else if (col.gameObject.tag == "bullet2")
        {
            col.gameObject.SetActive(false);

            StartCoroutine("colorchange");
            count -= 1f;
            calccount = count / startcount;
            Healthbar(calccount);
        }
        else if (col.gameObject.tag == "bullet3")
        {
            col.gameObject.SetActive(false);

            StartCoroutine("colorchange");
            count -= 1.25f;
            calccount = count / startcount;
            Healthbar(calccount);
        }
        else if (col.gameObject.tag == "bullet4")
        {
            col.gameObject.SetActive(false);
            StartCoroutine("colorchange");
            count -= 1.5f;
            calccount = count / startcount;
            Healthbar(calccount);
        }
        else if (col.gameObject.tag == "bullet5")
        {
            col.gameObject.SetActive(false);
            StartCoroutine("colorchange");
            count -= 1.75f;
            calccount = count / startcount;
            Healthbar(calccount);
        }
        else if (col.gameObject.tag == "rocket")
        {
            col.gameObject.SetActive(false);
            StartCoroutine("colorchange");
            count = count - 4f;
            calccount = count / startcount;
            Healthbar(calccount);
        }
        else if (col.gameObject.tag == "laser")
        {
            count = count - 6f;
            StartCoroutine("colorchange");
            calccount = count / startcount;
            Healthbar(calccount);
        }
        else if (col.gameObject.tag == "shield" && !enemey4)
        {
            // last enemy cant destroy by player shield

            Instantiate(dieexplosion, transform.position, Quaternion.identity);
            // A shield kill bypasses die, so it grants no score, stars or enemy count.
            Destroy(this.gameObject);
        }

    }
    private void OnTriggerStay2D(Collider2D col)
    {
        if (col.gameObject.tag == "laser")
        {
            // Continuous laser damage of 0.4 per physics step while overlapping, on top of the 6
            // on entry; at a 0.02 s fixed step that is 20 health a second.
            count = count - 0.4f;
            StartCoroutine("colorchange");
            calccount = count / startcount;
            Healthbar(calccount);
        }

    }
    void die()
    {
        // Ordinary enemies at zero or below give one explosion, three stars, one enemy and 70
        // points.
        if (count <= 0 && !enemey4)
        {
            Instantiate(dieexplosion, transform.position, Quaternion.identity);
            Instantiate(starsobject, transform.position, Quaternion.identity);
            Instantiate(starsobject, transform.position + new Vector3(0.5f, 0, 0), Quaternion.identity);
            Instantiate(starsobject, transform.position + new Vector3(-0.5f, 0.2f, 0), Quaternion.identity);
            playerenter.enemy += 1.0f;
            playerenter.score += 70;
            Destroy(this.gameObject);
            // The engine removes the object at the end of the frame; disabled, it gets no more
            // physics steps before then, so its death is handled once.
            enabled = false;
        }

        if (enemey4)
        {
            
            // Boss only: each step may add one explosion as health passes a ten-percent mark.
            if (ShouldExplosionSpawn())
            {
                Instantiate(dieexplosion, transform.position, Quaternion.identity);
                healthPercentagePreviousValue = calccount;
            }

            // The SpriteRenderer check skips the death burst while the boss's sprite is turned
            // off.
            if (count <= 0 && gameObject.GetComponent<SpriteRenderer>().enabled) 
            {
                // Two rows of explosions at x, x+1 and x-1: one at the boss's y, one a unit above.
                for (explosionCounter = 0; explosionCounter < 2; explosionCounter++)
                {
                    Instantiate(dieexplosion, transform.position + new Vector3(0, explosionCounter, 0), Quaternion.identity);
                    
                    Instantiate(dieexplosion, transform.position + new Vector3(1, explosionCounter, 0), Quaternion.identity);
                    
                    Instantiate(dieexplosion, transform.position + new Vector3(-1, explosionCounter, 0), Quaternion.identity);
                }
            
                // These offsets are measured from where the boss died.
                Instantiate(starsobject, transform.position + new Vector3(1, 2, 0), Quaternion.identity);
                Instantiate(starsobject, transform.position + new Vector3(0, 1, 0), Quaternion.identity);
                Instantiate(starsobject, transform.position + new Vector3(-1, 0, 0), Quaternion.identity);
                Instantiate(starsobject, transform.position + new Vector3(-2, -1, 0), Quaternion.identity);
                Instantiate(starsobject, transform.position + new Vector3(2, -2, 0), Quaternion.identity);

                // Outside the level named chalenge, every boss death grants bonus stars and starts
                // the victory sequence. Inside it, only a boss that started with 850 health does.
                if (Application.loadedLevelName != "chalenge" || startcount == 850)
                {
                    SpawnBonusStars();

                    // GamePlayUIManger waits, flies the ship off screen and then shows the panel,
                    // while the boss itself is destroyed right away.
                    gamePlayUIManger.StartCoroutineforVictoryPanel();
                }

                playerenter.enemy += 1.0f;
                playerenter.score += 200;

                Destroy(this.gameObject);
                enabled = false;

            }

        }
    }

    private bool IsExplosionSpawned()
    {
        // False once health has dropped below the fraction that last spawned an explosion, which
        // lets a new mark fire. True while health is unchanged since then, which blocks a repeat
        // in later steps.
        if(healthPercentagePreviousValue > calccount)
        { 
            return false;
        }
        return true;
    }
    private bool isHealthBetweenRange()
    {
        // Excludes 0, which calccount holds before the first hit, and 1, so a full-health boss
        // never explodes.
        if(calccount > 0f && calccount < 1f)
        {
            return true;
        }
        return false;
    }
    private bool isHealthDivisibleByTen()
    {
        // Truncates to a whole percent first: 0.905 gives 90 and qualifies, while 0.899 gives 89
        // and does not.
        if((int)(calccount * 100)  % 10 == 0)
        {
            return true;
        }
        return false;
    }
    private bool ShouldExplosionSpawn()
    {
        // With startcount 850, a hit to 765 gives 0.9: it is in range, at 90 %, and below the
        // stored 2, so an explosion spawns and 0.9 is stored. Later steps at 0.9 fail the first
        // test, and a drop to 0.898 (89 %) fails the tens test.
        if(!IsExplosionSpawned() && isHealthDivisibleByTen() && isHealthBetweenRange())
        {
            return true;
        }
        return false;
    }
    
    private void ShowVictoryMenu()
    {
        // Places the victory object at the world origin, turns on back-button pausing and adds one
        // to the stored rate counter (0 if never set). Clearing restart.pausego halts normal-speed
        // movement in FixedUpdate.
        Instantiate(victor, Vector3.zero, Quaternion.identity);
        Singleton<BackButton>.instance.isPauseEnabled = true;
        PlayerPrefs.SetInt("rate counter", PlayerPrefs.GetInt("rate counter") + 1);
        restart.pausego = false;

    }
    private void SpawnBonusStars()
    {
        // Runs 0 to 4 inclusive, so 25 stars in all.
        for (bonusStarCounter = 0; bonusStarCounter <= 4; bonusStarCounter++)
        {
            // One row of five stars per unit above where the boss died, 2 units apart.
            Instantiate(starsobject, new Vector3(transform.position.x, transform.position.y + bonusStarCounter), Quaternion.identity);

            Instantiate(starsobject, new Vector3(transform.position.x + 2, transform.position.y + bonusStarCounter), Quaternion.identity);

            Instantiate(starsobject, new Vector3(transform.position.x + 4, transform.position.y + bonusStarCounter), Quaternion.identity);

            Instantiate(starsobject, new Vector3(transform.position.x - 2, transform.position.y + bonusStarCounter), Quaternion.identity);

            Instantiate(starsobject, new Vector3(transform.position.x - 4, transform.position.y + bonusStarCounter), Quaternion.identity);
        }
    }
    private void DestroyBoss()
    {
        playerenter.enemy += 1.0f;
        playerenter.score += 200;
        // Puts the ship 20 units right of the boss at the boss's height, then deactivates the
        // Canvas-tagged object.
        GameObject.FindWithTag("Player").transform.position = new Vector3(transform.position.x + 20, transform.position.y);
        GameObject.FindWithTag("Canvas").SetActive(false);
    }
}
