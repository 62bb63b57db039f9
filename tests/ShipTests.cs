/*
 * Tests the ship's dragobject script as built by Ship(): weapon levels, laser and rocket spawning,
 * when damage applies, hit feedback, death and sound. The weapon level and health are static
 * fields on dragobject, so the tests set and read them directly. The assembly attribute in
 * SceneTest runs the tests one at a time, which keeps that shared state apart.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ShipTests : SceneTest
{
    [Fact]
    public void WeaponLevelsLaserAndRockets()
    {
        var player = Ship();
        EngineLoop.Run(0.02f);
        // For each level, Startnow must activate only the matching bulit entry. For count 2 the
        // expected pattern is false, true, false.
        for (dragobject.count = 1; dragobject.count <= 3; dragobject.count++)
        {
            player.Startnow();
            Assert.Equal(new[] { 1, 2, 3 }.Select(level => level == dragobject.count), player.bulit.Take(3).Select(b => b.activeSelf));
        }

        // A count of 4 must fall back to 3 and fire lasers. The counts include the Laser object
        // held in bulit, so going from 1 to 2 means one new laser appeared in the second 0.06 s.
        dragobject.count = 4;
        EngineLoop.Run(0.06f);
        Assert.Equal(3, dragobject.count);
        Assert.Equal(1, Count("Laser"));
        EngineLoop.Run(0.06f);
        Assert.Equal(2, Count("Laser"));

        player.StartCoroutine("rocketgo");
        EngineLoop.Run(0.55f);
        // The counts include the Rocket object in bulit, so 21 after 15.55 s means 20 rockets were
        // fired.
        Assert.Equal(2, Count("Rocket"));
        EngineLoop.Run(15);
        Assert.Equal(21, Count("Rocket"));
    }

    [Fact]
    public void NoDamageDuringSpawnShieldOrWhilePaused()
    {
        var player = Ship();
        // A hit at 2.9 s falls inside the spawn shield, so health stays at 50. By 3.0 s the shield
        // is gone and an enemybullet1 costs 10.
        EngineLoop.Run(2.9f);
        Object.Destroy(Shot("enemybullet1", player.gameObject));
        EngineLoop.Run(0.05f);
        Assert.Equal(50, dragobject.playerhealth);

        EngineLoop.Run(0.1f);
        Shot("enemybullet1", player.gameObject);
        EngineLoop.Run(0.05f);
        Assert.Equal(40, dragobject.playerhealth);

        // While pausego is false, even a collision with an enemy costs nothing.
        restart.pausego = false;
        EngineLoop.Run(0.05f);
        Shot("enemy", player.gameObject);
        EngineLoop.Run(0.05f);
        Assert.Equal(40, dragobject.playerhealth);
    }

    [Fact]
    public void HitsCostHealthFlashAndShowTheText()
    {
        var player = Ship();
        var text = player.GetComponentInChildren<TextMesh>();
        var view = player.GetComponent<SpriteRenderer>();
        EngineLoop.Run(3.1f);

        Shot("enemy", player.gameObject);
        // The text shows health as a share of 50, so 20 shows as "40%".
        EngineLoop.Run(0.12f);
        Assert.Equal(20, dragobject.playerhealth);
        Assert.Equal("40%", text.text);
        Assert.True(text.gameObject.activeSelf);
        Assert.Equal(Color.red, view.color);
        // The red flash ends by 1.92 s after the hit, and the text hides between 1.92 s and 2.02
        // s.
        EngineLoop.Run(1.8f);
        Assert.Equal(Color.white, view.color);
        Assert.True(text.gameObject.activeSelf);
        EngineLoop.Run(0.1f);
        Assert.False(text.gameObject.activeSelf);

        var bullet = Shot("enemybullet1", player.gameObject);
        var boss = Shot("boss1", player.gameObject);
        // The bullet is switched off but the boss stays active. Health drops to 0, one Explosion
        // copy is made, and the ship and its parent are removed.
        EngineLoop.Run(0.02f);
        Assert.False(bullet.activeSelf);
        Assert.True(boss.activeSelf);
        Assert.Equal(0, dragobject.playerhealth);
        Assert.Equal(1, Count("Explosion"));
        Assert.Equal(0, Count("ShipParent") + Count("Ship"));
    }

    [Fact]
    public void ShotSoundRepeatsAndMutesWhenTimeStops()
    {
        var player = Ship();
        var source = player.GetComponent<AudioSource>();
        // No clip plays in the first 0.1 s. By 0.16 s the laser has played at half volume.
        EngineLoop.Run(0.1f);
        Assert.Null(source.lastClip);
        EngineLoop.Run(0.06f);
        Assert.Same(player.laser, source.lastClip);
        Assert.Equal(0.5f, source.lastVolume);

        // A near-zero time scale mutes the source, but the coin and power-up sounds still set
        // their clips, the coin at full volume.
        Time.timeScale = 0.01f;
        EngineLoop.Run(0.01f);
        Assert.True(source.mute);
        player.PlayCoinCollectionSound();
        Assert.Same(player.coinCollectionSound, source.lastClip);
        Assert.Equal(1f, source.lastVolume);
        player.PlayPowerUpCollectionSound();
        Assert.Same(player.powerUpSound, source.lastClip);
    }
}
