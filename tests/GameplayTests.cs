// Each part of play and the rules it rests on, through the example's scene and the stand-in loop.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameplayTests
{
    readonly GameObject player;
    readonly Attack1 attack1;

    // A fresh start of the game; the spawner waits unless a test turns it on.
    public GameplayTests()
    {
        // Static fields outlive a scene load, because Engine.Load clears only its own lists and
        // rebuilds objects, so both are reset by hand before loading.
        EnemySpawner.enemyNumber = 0;
        AIChase.isPlayerDied = false;
        SampleScene.Load();
        // Deactivated before any step, the spawner's script is never live, so it gets no Start,
        // FixedUpdate or Update until a test turns the root on.
        Root("Spawner").SetActive(false);
        player = GameObject.FindWithTag("Player");
        attack1 = player.GetComponent<Attack1>();
    }

    /// <summary>
    /// Searches roots only. Object.Destroy removes a root from Engine.roots, so a destroyed root
    /// gives null here.
    /// </summary>
    static GameObject Root(string name) => Engine.roots.FirstOrDefault(o => o.name == name);

    // Places an enemy as the spawner does.
    static AIChase Enemy(float x) =>
        Object.Instantiate(Root("Enemy"), new Vector3(x, 0), Quaternion.identity).GetComponentInChildren<AIChase>();

    static bool Running(Component c) => c.GetComponent<Animator>().GetBool("isRunning");

    /// <summary>
    /// The Animator's clip is the hit box, which is active only while an attack plays.
    /// </summary>
    static bool Attacking(Component c) => c.GetComponent<Animator>().clip.activeSelf;

    [Fact]
    public void ArrowsWalkFlipAndTheCameraFollowsUpToTheWalls()
    {
        // 50 steps of 0.02 s make one second, in which the player is expected to cover 1.5 units,
        // with the camera at the same x.
        Engine.Play(50, KeyCode.RightArrow);
        Assert.Equal(1.5f, player.transform.position.x, 3);
        Assert.Equal(1.5f, Camera.main.transform.position.x, 3);
        Assert.True(Running(attack1));
        Engine.Play(1, KeyCode.LeftArrow);
        Assert.Equal(-1, player.transform.localScale.x);
        Engine.Play(1);
        Assert.False(Running(attack1));
        // From 8.99, five steps would pass 9, so an exact 9 shows the wall holds the player. The
        // start at -8.99 checks the other wall.
        player.transform.position = new Vector3(8.99f, 0);
        Engine.Play(5, KeyCode.RightArrow);
        Assert.Equal(9, player.transform.position.x);
        player.transform.position = new Vector3(-8.99f, 0);
        Engine.Play(5, KeyCode.LeftArrow);
        Assert.Equal(-9, player.transform.position.x);
    }

    [Fact]
    public void FPunchesAndDKicksAnEnemyInReach()
    {
        // At 0.3, the 0.4-wide body overlaps the player's 0.3-wide hit box at 0.35: doubled, the
        // 0.05 gap is 0.1, under 0.7. One punch is expected to take health from 100 to 50.
        AIChase enemy = Enemy(0.3f);
        Engine.Play(2, KeyCode.F);
        Assert.Equal(50, enemy.health);
        // 15 idle steps (0.3 s) outlast the 0.25 s clip. The hit box hides and its touch ends, so
        // the kick's overlap is sent again as a new touch.
        Engine.Play(15);
        Engine.Play(2, KeyCode.D);
        Assert.True(player.GetComponent<Animator>().GetBool("Kicking"));
        Assert.Equal(0, enemy.health);
        Assert.True(enemy.GetComponent<DisplayHealth>().effect.activeSelf);
        Assert.False(enemy.GetComponent<DisplayHealth>().enabled);
    }

    [Fact]
    public void MovementWaitsAQuarterSecondAfterAnAttack()
    {
        // The F step and 12 more reach 0.26 s with the player still at 0. Three more steps, to
        // 0.32 s, must move it.
        Engine.Play(1, KeyCode.F);
        Engine.Play(12, KeyCode.RightArrow);
        Assert.Equal(0, player.transform.position.x);
        Engine.Play(3, KeyCode.RightArrow);
        Assert.True(player.transform.position.x > 0);
    }

    [Fact]
    public void SThrowsABottleTheWayThePlayerFacesForThreeSeconds()
    {
        Engine.Play(1, KeyCode.LeftArrow);
        Engine.Play(1, KeyCode.S);
        GameObject thrown = Root("Kolonya(Clone)");
        Assert.Equal(player.transform.position.x, thrown.transform.position.x);
        Assert.Equal(-5, thrown.GetComponentInChildren<Rigidbody2D>().velocity.x);
        Assert.Equal(4, attack1.bulletsLeft);
        // The copy must live exactly 150 steps, three seconds, after the throw: it is still there
        // after 149 steps and gone after the next.
        Engine.Play(149);
        Assert.NotNull(Root("Kolonya(Clone)"));
        Engine.Play(1);
        Assert.Null(Root("Kolonya(Clone)"));
    }

    [Fact]
    public void ASecondThrowWaitsForTheCooldown()
    {
        // The throw step plus 24 puts the next S 25 steps (0.5 s) later, where it is refused. The
        // one a step later is accepted.
        Engine.Play(1, KeyCode.S);
        Engine.Play(24);
        Engine.Play(1, KeyCode.S);
        Assert.Equal(4, attack1.bulletsLeft);
        Engine.Play(1, KeyCode.S);
        Assert.Equal(3, attack1.bulletsLeft);
    }

    [Fact]
    public void RRefillsInTheTimeOfTheAmmoUsedWhileTheBarFills()
    {
        Engine.Play(1, KeyCode.S);
        Engine.Play(25);
        Engine.Play(1, KeyCode.S);
        Engine.Play(25);
        // With two of five used, ammo should stay at 3 through 50 steps (1 s) of reloading, with
        // the bar at 0.68, and be full within 55 more steps.
        Engine.Play(1, KeyCode.R);
        Engine.Play(50);
        Assert.Equal(3, attack1.bulletsLeft);
        Assert.Equal(0.68f, attack1.GetComponent<DisplayHealth>().bulletBar.fillAmount, 2);
        Engine.Play(55);
        Assert.Equal(5, attack1.bulletsLeft);
    }

    [Fact]
    public void AnEmptyMagazineReloadsByItselfAndIgnoresSAndR()
    {
        // Each round is one throw and 25 idle steps, so five throws take 130 steps (2.6 s). That
        // is under a bottle's 3 s life, so all five copies still exist.
        for (int i = 0; i < 5; i++)
        {
            Engine.Play(1, KeyCode.S);
            Engine.Play(25);
        }
        Engine.Play(1, KeyCode.S);
        Engine.Play(1, KeyCode.R);
        Assert.Equal(0, attack1.bulletsLeft);
        Assert.Equal(5, Engine.roots.Count(o => o.name == "Kolonya(Clone)"));
        Assert.InRange(attack1.GetComponent<DisplayHealth>().bulletBar.fillAmount, 0.08f, 0.1f);
        Engine.Play(230);
        Assert.Equal(5, attack1.bulletsLeft);
        Assert.Equal(0.85f, attack1.GetComponent<DisplayHealth>().bulletBar.fillAmount, 2);
    }

    [Fact]
    public void ABottleHurtsTheEnemyItTouchesThenHidesAndStops()
    {
        // Flying 0.1 units a step, the 0.2-wide bottle overlaps the 0.4-wide body at 1 once it is
        // under 0.3 away, which happens within the 13 steps. Damage 25 leaves 75.
        AIChase enemy = Enemy(1);
        Engine.Play(1, KeyCode.S);
        GameObject bottle = Root("Kolonya(Clone)").GetComponentInChildren<Kolonya>().gameObject;
        Engine.Play(3);
        Assert.NotEqual(0, bottle.transform.eulerAngles.z);
        Engine.Play(10);
        Assert.Equal(75, enemy.health);
        Assert.False(bottle.GetComponent<SpriteRenderer>().enabled);
        Assert.Contains("HitEffect@", Engine.Screen());
        Vector3 at = bottle.transform.position, turned = bottle.transform.eulerAngles;
        Engine.Play(5);
        Assert.Equal(at.x, bottle.transform.position.x);
        Assert.Equal(turned.z, bottle.transform.eulerAngles.z);
    }

    [Fact]
    public void AnEnemyFacesAndRunsToThePlayerThenStopsAndAttacks()
    {
        // With speed 1, one second of chasing moves the enemy from 2 to about 1, facing left with
        // scale x -1.
        AIChase enemy = Enemy(2);
        Engine.Play(50);
        Assert.Equal(1, enemy.transform.position.x, 1);
        Assert.Equal(-1, enemy.transform.localScale.x);
        Assert.True(Running(enemy));
        Engine.Play(40);
        Assert.InRange(enemy.transform.position.x, 0.38f, 0.4f);
        Assert.False(Running(enemy));
        Assert.True(Attacking(enemy));
    }

    [Fact]
    public void AnEnemyBeyondMaxOrWithinMinDistanceStandsStill()
    {
        AIChase far = Enemy(6), near = Enemy(-0.3f);
        Engine.Play(20);
        Assert.Equal(6, far.transform.position.x);
        Assert.Equal(-0.3f, near.transform.position.x);
        Assert.False(Running(far) || Running(near));
    }

    [Fact]
    public void AnEnemyHitsThePlayerToDeathAndTheSceneReloads()
    {
        AIChase enemy = Enemy(0.3f);
        Engine.Play(1);
        Assert.Equal(50, attack1.health);
        Engine.Play(52);
        Assert.Equal(0, attack1.health);
        Assert.True(player.GetComponent<DisplayHealth>().effect.activeSelf);
        Assert.False(player.GetComponent<SpriteRenderer>().enabled);
        Assert.False(enemy.enabled);
        // The same player is still found after 149 steps. The 150th step ends with the pending
        // Load, which builds a new player, and the static flag reads false again.
        Engine.Play(149);
        Assert.Same(player, GameObject.FindWithTag("Player"));
        Engine.Play(1);
        Assert.NotSame(player, GameObject.FindWithTag("Player"));
        Assert.False(AIChase.isPlayerDied);
    }

    [Fact]
    public void AnEnemyHitBoxDoesNotHurtAnotherEnemy()
    {
        // Both hit boxes come up within 5 steps. The player takes two hits of 50, while each enemy
        // keeps 100, so hits between enemies must not count.
        AIChase left = Enemy(-0.3f), right = Enemy(0.2f);
        Engine.Play(5);
        Assert.True(Attacking(left) && Attacking(right));
        Assert.Equal(0, attack1.health);
        Assert.Equal(100, left.health);
        Assert.Equal(100, right.health);
    }

    [Fact]
    public void AKilledEnemyHidesAtOnceAndIsCountedOffThreeSecondsLater()
    {
        AIChase enemy = Enemy(3);
        EnemySpawner.enemyNumber = 1;
        Engine.Play(1);
        enemy.health = 0;
        Engine.Play(1);
        Assert.False(enemy.GetComponent<DisplayHealth>().canvas.gameObject.activeSelf);
        Assert.False(enemy.GetComponent<CapsuleCollider2D>().enabled || enemy.GetComponent<SpriteRenderer>().enabled);
        Assert.False(enemy.GetComponent<Animator>().enabled);
        Engine.Play(149);
        Assert.Equal(1, EnemySpawner.enemyNumber);
        Engine.Play(1);
        Assert.Equal(0, EnemySpawner.enemyNumber);
        Assert.Null(Root("Enemy(Clone)"));
    }

    [Fact]
    public void TwoWavesOfFiveThenTheWinScreenAndAReload()
    {
        Root("Spawner").SetActive(true);
        var seen = new List<AIChase>();
        var times = new List<double>();
        while (!Root("WinningCanvas").activeSelf && Engine.time < 60)
        {
            Engine.Play(1);
            foreach (GameObject o in Engine.roots.Where(o => o.name == "Enemy(Clone)").ToList())
            {
                AIChase enemy = o.GetComponentInChildren<AIChase>();
                if (seen.Contains(enemy)) continue;
                // Each enemy is handled once, when first seen. Its spawn x must lie within the
                // walls, and it is then killed and moved to x 50, away from the player.
                Assert.InRange(o.transform.position.x, -9, 9);
                seen.Add(enemy);
                times.Add(Engine.time);
                enemy.health = 0;
                o.transform.position = new Vector3(50, 0);
            }
        }
        Assert.Equal(10, seen.Count);
        Assert.Equal(2, times[4] - times[3], 3);
        Assert.Contains("WinningCanvas", Engine.Screen());
        Engine.Play(149);
        Assert.True(Root("WinningCanvas").activeSelf);
        Engine.Play(1);
        Assert.False(Root("WinningCanvas").activeSelf);
    }

    [Fact]
    public void BarsShowHealthAndAmmoAndDamageShowsTheCanvasForThreeSeconds()
    {
        AIChase enemy = Enemy(0.3f);
        Engine.Play(1, KeyCode.F);
        Engine.Play(1, KeyCode.S);
        Engine.Play(2);
        // Show walks active objects depth-first: name@x for a shown renderer, then the canvas
        // name, then name=fill for each image. The string therefore follows the hierarchy that
        // Fighter builds.
        Assert.Contains("Player@0.00 Canvas Health=0.50 Ammo=0.68", Engine.Screen());
        Assert.Contains("Enemy@0.30 Canvas Health=0.25", Engine.Screen());
        DisplayHealth display = enemy.GetComponent<DisplayHealth>();
        // StartCoroutine runs the body at once up to its first yield, so the canvas is expected on
        // immediately and off again 150 steps, three seconds, later.
        display.canvas.enabled = false;
        display.StartCoroutine(display.DisplayHealthOnDamage());
        Engine.Play(149);
        Assert.True(display.canvas.enabled);
        Engine.Play(1);
        Assert.False(display.canvas.enabled);
    }
}
