/*
 * Drives Destroyer, the enemy script, through EngineLoop and checks its firing clocks, movement,
 * removal, damage per shot tag, death rewards, and the boss's waking, fan fire and challenge-level
 * ending. Each test builds enemies and shots through helpers inherited from SceneTest, then
 * advances EngineLoop.Run by seconds and reads back scene contents, fields and the static
 * playerenter counters. Frames are 0.01 s and fixed steps 0.02 s, so each asserted time brackets
 * the moment a count or position changes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class DestroyerTests : SceneTest
{
    /// <summary>
    /// Writes the private movementSpeed field by reflection; if that field is renamed, GetField
    /// returns null and the SetValue call throws NullReferenceException.
    /// </summary>
    static void Speed(Destroyer enemy, float speed) =>
        typeof(Destroyer).GetField("movementSpeed", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(enemy, speed);

    [Fact]
    public void EnemiesFireOnTheirOwnClocks()
    {
        var single = Enemy(10, -2);
        single.enemey1 = true;
        var spread = Enemy(10, 2);
        spread.enemey1 = spread.enemey3 = true;
        spread.bulet = Prefab("Spread");
        var volley = Enemy(10, 0, 3);
        volley.enemey2 = volley.movement = true;
        volley.iniwait = 100;
        volley.bulet = Prefab("Volley");

        // The volley enemy's first shot comes between 0.9 s and 2.2 s, and at 2.2 s the single and
        // spread enemies have still fired nothing.
        EngineLoop.Run(0.9f);
        Assert.Equal(0, Count("Volley"));
        EngineLoop.Run(1.3f);
        Assert.Equal(1, Count("Volley"));
        Assert.Equal(0, Count("Bullet") + Count("Spread"));
        EngineLoop.Run(0.6f);
        // By 2.8 s the single enemy has fired one bullet at its x of -2, turned about -180
        // degrees, and the spread enemy has fired four.
        var bullet = Assert.Single(All("Bullet"));
        Assert.Equal(new Vector3(-2, 0), bullet.transform.position);
        Assert.InRange(bullet.transform.rotation.eulerAngles.z, -190, -171);
        Assert.Equal(4, Count("Spread"));
        EngineLoop.Run(9);
        // At 11.8 s the volley enemy has fired five in all.
        Assert.Equal(5, Count("Volley"));
    }

    [Fact]
    public void EnemyMovesDownStopsAndMovesAgain()
    {
        var enemy = Enemy(10, 0, 4);
        enemy.movement = enemy.movego = true;
        enemy.iniwait = enemy.afterwait = 1;
        Speed(enemy, 0.01f);

        // The third Enemy argument is the starting y of 4. With iniwait and afterwait of 1, the
        // enemy reaches y 3 in the first second, holds there through the second and reaches 2 in
        // the third.
        EngineLoop.Run(1);
        Assert.Equal(3f, enemy.transform.position.y, 3);
        EngineLoop.Run(1);
        Assert.Equal(3f, enemy.transform.position.y, 3);
        EngineLoop.Run(1);
        Assert.Equal(2f, enemy.transform.position.y, 3);
    }

    [Fact]
    public void MovementStepDependsOnTimeScaleAndPauseFlag()
    {
        var enemy = Enemy(10, 0, 4);
        enemy.movego = true;
        Speed(enemy, 0.05f);
        restart.pausego = false;

        // With pausego false the enemy holds at y 4 for a second at full time scale; at time scale
        // 0.2 it then moves 0.2 units in one real second.
        EngineLoop.Run(1);
        Assert.Equal(4f, enemy.transform.position.y, 3);
        Time.timeScale = 0.2f;
        EngineLoop.Run(1);
        Assert.Equal(3.8f, enemy.transform.position.y, 3);
    }

    [Fact]
    public void EnemiesAreRemovedBelowTheCameraOrAfterTheirTime()
    {
        // Starting at y -5.1, this enemy is gone by 4.4 s. The plain enemy goes between 4.4 s and
        // 4.45 s, while the golden one, set up the same way, stays.
        var below = Enemy(10, 0, -5.1f);
        var plain = Enemy(10, -2);
        var golden = Enemy(10, 2);
        plain.enemey1 = plain.movement = golden.enemey1 = golden.movement = golden.golden = true;
        plain.iniwait = golden.iniwait = 100;

        EngineLoop.Run(4.4f);
        Assert.DoesNotContain(below.gameObject, EngineLoop.scene);
        Assert.Contains(plain.gameObject, EngineLoop.scene);
        EngineLoop.Run(0.05f);
        Assert.DoesNotContain(plain.gameObject, EngineLoop.scene);
        Assert.Contains(golden.gameObject, EngineLoop.scene);
    }

    [Fact]
    public void HitLowersHealthBarAndFlashesRed()
    {
        var enemy = Enemy(10);
        var shot = Shot("bullet1", enemy.gameObject);
        var sprite = enemy.GetComponent<Renderer>().material;

        // One 0.02 s fixed step is enough for the hit: 10 - 0.75 = 9.25 health, and the bar's x
        // scale of 0.925 is 9.25 out of the starting 10. The sprite is white again within the next
        // 0.05 s.
        EngineLoop.Run(0.02f);
        Assert.Equal(9.25f, enemy.count);
        Assert.Equal(0.925f, enemy.bar.transform.localScale.x, 4);
        Assert.False(shot.activeSelf);
        Assert.True(Destroyer.go);
        Assert.Equal(Color.red, sprite.color);
        EngineLoop.Run(0.05f);
        Assert.Equal(Color.white, sprite.color);
    }

    [Fact]
    public void EachShotTagDealsItsDamageOnce()
    {
        // Expected loss per shot tag; the laser entry is 6 + 0.4 × 9 = 9.6.
        var damage = new Dictionary<string, float>
        {
            ["maxattack"] = 50, ["bullet1"] = 0.75f, ["bullet2"] = 1, ["bullet3"] = 1.25f,
            ["bullet4"] = 1.5f, ["bullet5"] = 1.75f, ["rocket"] = 4, ["laser"] = 6 + 0.4f * 9,
        };
        // Enemies sit at x = -10, -7, …, 11, three units apart, and each shot is placed on its own
        // enemy.
        var hits = damage.Keys.Select((tag, i) => Enemy(100, i * 3 - 10)).ToList();
        var shots = damage.Keys.Select((tag, i) => Shot(tag, hits[i].gameObject)).ToList();

        // Ten fixed steps pass with the shots still touching, so a loss equal to one hit shows
        // each tag hits only once; only maxattack and laser shots stay active afterwards.
        EngineLoop.Run(0.2f);
        for (int i = 0; i < hits.Count; i++)
        {
            Assert.Equal(100 - damage.Values.ElementAt(i), hits[i].count, 3);
            Assert.Equal(shots[i].tag == "maxattack" || shots[i].tag == "laser", shots[i].activeSelf);
        }
    }

    [Fact]
    public void DeathGivesExplosionStarsAndScore()
    {
        // 0.5 health falls to one bullet1 hit of 0.75, giving one explosion, three stars, one kill
        // and a score of 70.
        var enemy = Enemy(0.5f);
        Shot("bullet1", enemy.gameObject);

        EngineLoop.Run(0.1f);
        Assert.Equal(1, Count("Explosion"));
        Assert.Equal(3, Count("Star"));
        Assert.Equal(1, playerenter.enemy);
        Assert.Equal(70, playerenter.score);
        Assert.DoesNotContain(enemy.gameObject, EngineLoop.scene);
    }

    [Fact]
    public void ShieldKillsEnemiesButNotTheBoss()
    {
        var enemy = Enemy(10, -3);
        var boss = Boss(850, 3);
        Shot("shield", enemy.gameObject);
        Shot("shield", boss.gameObject);

        // A shield kills the plain enemy with an explosion but gives no stars or score, and it
        // leaves the 850-health boss in the scene.
        EngineLoop.Run(0.1f);
        Assert.DoesNotContain(enemy.gameObject, EngineLoop.scene);
        Assert.Equal(1, Count("Explosion"));
        Assert.Equal(0, Count("Star"));
        Assert.Equal(0, playerenter.score);
        Assert.Contains(boss.gameObject, EngineLoop.scene);
    }

    [Fact]
    public void BossWakesFiresAndDiesInAShowerOfStars()
    {
        // Boss at (1, 2) under a Wave parent. By 1.6 s it has left the parent and holds the Canvas
        // UI manager, with its Animator still off and no bullets. By 2.6 s the Animator is on and
        // 5 to 7 bullets lie within 2 units of the boss.
        var boss = Boss(850, 1, 2);
        var wave = Make("Wave");
        boss.transform.parent = wave.transform;

        EngineLoop.Run(1.6f);
        Assert.Null(boss.transform.parent);
        Assert.Same(GameObject.FindWithTag("Canvas").GetComponent<GamePlayUIManger>(), boss.gamePlayUIManger);
        Assert.False(boss.GetComponent<Animator>().enabled);
        Assert.Equal(0, Count("Bullet"));
        EngineLoop.Run(1);
        Assert.True(boss.GetComponent<Animator>().enabled);
        Assert.InRange(Count("Bullet"), 5, 7);
        Assert.All(All("Bullet"), b => Assert.InRange(System.Math.Pow(b.transform.position.x - 1, 2) + System.Math.Pow(b.transform.position.y - 2, 2), 0, 4));

        // 40 health falls to one maxattack hit of 50. The six explosions sit at x 1, 2 and 0 on
        // rows y 2 and 3, and every star after the first five lies within x -3 to 5 and y 2 to 6.
        boss.count = 40;
        Shot("maxattack", boss.gameObject);
        EngineLoop.Run(0.06f);
        var explosions = All("Explosion").Select(e => (e.transform.position.x, e.transform.position.y));
        Assert.Equal(new[] { (1f, 2f), (2f, 2f), (0f, 2f), (1f, 3f), (2f, 3f), (0f, 3f) }, explosions);
        Assert.Equal(30, Count("Star"));
        Assert.All(All("Star").Skip(5), s => Assert.True(s.transform.position.x >= -3 && s.transform.position.x <= 5 &&
            s.transform.position.y >= 2 && s.transform.position.y <= 6));
        // The boss kill counts as one enemy and gives a score of 200.
        Assert.Equal(1, playerenter.enemy);
        Assert.Equal(200, playerenter.score);
        Assert.DoesNotContain(boss.gameObject, EngineLoop.scene);
    }

    [Fact]
    public void BossFansBelow100()
    {
        var boss = Boss(850);
        EngineLoop.Run(2);
        // Below 100 health, the next 1.1 s brings one fan of seven bullets, 15 degrees apart from
        // 130 to 220 and centred on 175.
        boss.count = 90;
        int before = Count("Bullet");

        EngineLoop.Run(1.1f);
        var fan = All("Bullet").Skip(before).Select(b => b.transform.rotation.eulerAngles.z);
        Assert.Equal(new float[] { 130, 145, 160, 175, 190, 205, 220 }, fan);
    }

    [Fact]
    public void BossExplodesOnlyAtANewTenthOfHealth()
    {
        var boss = Boss(40);
        foreach (var tag in new[] { "rocket", "bullet2", "bullet5", "bullet3" })
        {
            Shot(tag, boss.gameObject);
            EngineLoop.Run(0.1f);
        }
        // 36/40 and 32/40 are tenths; 35/40 and 33.25/40 are not.
        Assert.Equal(2, Count("Explosion"));
    }

    [Theory]
    [InlineData(800, 5, 0)]
    [InlineData(850, 30, 1)]
    public void ChallengeLevelRewardsOnlyTheFullBoss(float health, int stars, int panels)
    {
        // On the level named chalenge, a boss that starts at 850 gives 30 stars and a victory
        // panel within 9.6 s of the killing shot; one that starts at 800 gives 5 stars and no
        // panel.
        Application.loadedLevelName = "chalenge";
        var boss = Boss(health);
        EngineLoop.Run(0.1f);
        boss.count = 10;
        Shot("maxattack", boss.gameObject);

        EngineLoop.Run(0.1f);
        Assert.Equal(stars, Count("Star"));
        EngineLoop.Run(9.5f);
        Assert.Equal(panels, Count("VictoryPanel"));
    }
}
