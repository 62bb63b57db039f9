// The host's part: builds one level the way its scene would, plays it on the engine stand-in and,
// as the player's input, places shots on the enemies. Prefabs are plain tagged objects; no art.
using UnityEngine;

// Every GameObject joins EngineLoop.scene as soon as it is built, and each script gets Awake as it
// is added. Start and all later messages come only once EngineLoop.Run steps frames, so the whole
// level is wired up before any script starts. Enemy gives each Destroyer its prefabs and health.
// Shoot keeps the world running while a shot overlaps its target. The closing logs read the static
// counters and prefs that the scripts share.
var camera = new GameObject("Main Camera") { tag = "MainCamera" };
camera.AddComponent<Camera>();
camera.transform.position = new Vector3(0, 0, -10);
var explosion = new GameObject("Explosion");
var star = new GameObject("Star");

var canvas = new GameObject("Canvas") { tag = "Canvas" };
var ui = canvas.AddComponent<GamePlayUIManger>();
ui.victoryPanel = new GameObject("VictoryPanel");
ui.firstLifeIcon = new GameObject("FirstLifeIcon");
ui.secondLifeIcon = new GameObject("SecondLifeIcon");
new GameObject("BackButton").AddComponent<BackButton>();

var ship = new GameObject("Ship") { tag = "Player" };
ship.transform.parent = new GameObject("PlayerParent").transform;
ship.transform.position = new Vector3(0, -3);
ship.AddComponent<SpriteRenderer>();
ship.AddComponent<AudioSource>();
ship.AddComponent<PolygonCollider2D>();
var healthText = new GameObject("HealthText").AddComponent<TextMesh>();
healthText.transform.parent = ship.transform;
var player = ship.AddComponent<dragobject>();
player.bulit = new[] { new GameObject("Bullets1"), new GameObject("Bullets2"), new GameObject("Bullets3"), new GameObject("Laser") };
player.dieexplosion = explosion;
player.laser = new AudioClip { name = "shot" };

var enemy = new GameObject("Enemy1") { tag = "enemy" };
enemy.transform.position = new Vector3(-2, 3);
// Three health: bullet1 takes 0.75 per hit, so the four shots fired after the first second remove
// it exactly (4 × 0.75 = 3).
Enemy(enemy, 3).enemey1 = true;

var boss = new GameObject("Boss") { tag = "enemy" };
boss.transform.parent = new GameObject("Wave").transform;
boss.transform.position = new Vector3(1, 1);
// Left off here; the boss script switches it on when the boss wakes.
boss.AddComponent<Animator>().enabled = false;
// 850 health, which the 17 maxattack shots below remove at 50 each (17 × 50 = 850).
Enemy(boss, 850).enemey4 = true;

new GameObject("Warning").AddComponent<destroywarning>();
new GameObject("LevelComplete").AddComponent<enable>().child = new[] { Hidden("Stars"), Hidden("NextButton") };

EngineLoop.Run(1);
for (int i = 0; i < 4; i++) Shoot("bullet1", enemy);
EngineLoop.Run(2.5f);
Shoot("enemybullet1", ship);
Debug.Log("boss bullets so far: " + EngineLoop.scene.FindAll(g => g.name == "BossBullet").Count);
for (int i = 0; i < 17; i++) Shoot("maxattack", boss);
EngineLoop.Run(12);

Debug.Log("score: " + playerenter.score);
Debug.Log("enemies: " + playerenter.enemy);
Debug.Log("health text: " + healthText.text);
Debug.Log("rate counter: " + PlayerPrefs.GetInt("rate counter"));
Debug.Log("adcount: " + PlayerPrefs.GetInt("adcount"));
Debug.Log("time scale: " + Time.timeScale);

Destroyer Enemy(GameObject body, float count)
{
    body.AddComponent<SpriteRenderer>();
    body.AddComponent<Collider2D>();
    var script = body.AddComponent<Destroyer>();
    script.count = count;
    script.bulet = new GameObject(body.name + "Bullet") { tag = "enemybullet1" };
    script.instpoint = script.colorsprite = body;
    script.bar = new GameObject(body.name + "HealthBar");
    script.dieexplosion = explosion;
    script.starsobject = star;
    return script;
}

static GameObject Hidden(string name)
{
    var hidden = new GameObject(name);
    hidden.SetActive(false);
    return hidden;
}

// A shot that touches the target for a few frames, then goes.
static void Shoot(string tag, GameObject target)
{
    // Named and tagged by its tag, and given a collider so the trigger pass sees it; each call
    // runs 0.05 s, five frames, so the 17 boss shots alone advance the level 0.85 s.
    var shot = new GameObject(tag) { tag = tag };
    shot.AddComponent<Collider2D>();
    shot.transform.position = target.transform.position;
    EngineLoop.Run(0.05f);
    Object.Destroy(shot);
}
