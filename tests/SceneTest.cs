using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts each test on an empty scene with a main camera, and the scripts' static values reset.
/// Prefabs are kept out of the scene, so a count by name counts only their copies.
/// </summary>
public abstract class SceneTest
{
    protected SceneTest()
    {
        EngineLoop.Clear();
        restart.pausego = true;
        playerenter.enemy = 0;
        playerenter.score = 0;
        dragobject.count = 1;
        Destroyer.go = false;
        Make("Main Camera", tag: "MainCamera").AddComponent<Camera>();
    }

    protected static GameObject Make(string name, float x = 0, float y = 0, string tag = "Untagged")
    {
        var made = new GameObject(name) { tag = tag };
        made.transform.position = new Vector3(x, y);
        return made;
    }

    protected static GameObject Prefab(string name)
    {
        var prefab = new GameObject(name);
        EngineLoop.scene.Remove(prefab);
        return prefab;
    }

    protected static List<GameObject> All(string name) => EngineLoop.scene.FindAll(g => g.name == name);
    protected static int Count(string name) => All(name).Count;

    /// <summary>A player shot or enemy bullet placed on the target; it stays until it is removed.</summary>
    protected static GameObject Shot(string tag, GameObject target)
    {
        var shot = Make(tag, target.transform.position.x, target.transform.position.y, tag);
        shot.AddComponent<Collider2D>();
        return shot;
    }

    protected static Destroyer Enemy(float count, float x = 0, float y = 0)
    {
        var body = Make("Enemy", x, y, "enemy");
        body.AddComponent<SpriteRenderer>();
        body.AddComponent<Collider2D>();
        var enemy = body.AddComponent<Destroyer>();
        enemy.count = count;
        enemy.bulet = Prefab("Bullet");
        enemy.instpoint = enemy.colorsprite = body;
        enemy.bar = Make("Bar");
        enemy.dieexplosion = Prefab("Explosion");
        enemy.starsobject = Prefab("Star");
        return enemy;
    }

    /// <summary>The Canvas with the UI manager, the back button and the ship for the victory.</summary>
    protected static GamePlayUIManger Ui()
    {
        var ui = Make("Canvas", tag: "Canvas").AddComponent<GamePlayUIManger>();
        ui.victoryPanel = Prefab("VictoryPanel");
        ui.firstLifeIcon = Make("FirstLifeIcon");
        ui.secondLifeIcon = Make("SecondLifeIcon");
        Make("BackButton").AddComponent<BackButton>();
        Ship();
        return ui;
    }

    protected static Destroyer Boss(float count, float x = 0, float y = 0)
    {
        Ui();
        var boss = Enemy(count, x, y);
        boss.gameObject.AddComponent<Animator>().enabled = false;
        boss.enemey4 = true;
        return boss;
    }

    protected static dragobject Ship()
    {
        var ship = Make("Ship", 0, -3, "Player");
        ship.transform.parent = Make("ShipParent").transform;
        ship.AddComponent<SpriteRenderer>();
        ship.AddComponent<AudioSource>();
        ship.AddComponent<PolygonCollider2D>();
        Make("HealthText").AddComponent<TextMesh>().transform.parent = ship.transform;
        var player = ship.AddComponent<dragobject>();
        player.bulit = new[] { Make("Level1"), Make("Level2"), Make("Rocket"), Make("Laser") };
        player.dieexplosion = Prefab("Explosion");
        player.laser = new AudioClip();
        player.coinCollectionSound = new AudioClip();
        player.powerUpSound = new AudioClip();
        return player;
    }
}
