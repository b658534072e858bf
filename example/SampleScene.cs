// The scene "SampleScene" as the editor's scene file would hold it, built in code; serialized
// private fields are set by reflection, as Unity's loader does.
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the game's one scene in code and registers it with Engine under this class's name.
/// </summary>
public static class SampleScene
{
    /// <summary>
    /// Builds are registered under this key, so any later Engine.Load of the same name runs Build
    /// again, including a pending reload.
    /// </summary>
    public const string name = "SampleScene";

    // Registers the builder and loads the scene.
    public static void Load()
    {
        // Registration has to come first, because Engine.Load calls scenes[name] at once and a
        // missing key throws.
        Engine.scenes[name] = Build;
        Engine.Load(name);
    }

    static void Build()
    {
        GameObject camera = Make("Main Camera", null, 0);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.transform.position = new Vector3(0, -0.2f, -10);

        // This template is made inactive, so nothing under it runs or collides. Object.Instantiate
        // switches on each copy it makes.
        GameObject kolonya = Make("Kolonya", null, 0, false);
        GameObject bottle = Make("Bottle", kolonya, 0);
        bottle.AddComponent<SpriteRenderer>();
        Box(bottle, 0.2f, 0.2f);
        bottle.AddComponent<Rigidbody2D>();
        GameObject hitEffect = Make("HitEffect", bottle, 0, false);
        hitEffect.AddComponent<SpriteRenderer>();
        Set(bottle.AddComponent<Kolonya>(), "damage", 25f, "velocity", 5f, "HitEffect", hitEffect);

        // Reach 0.35 puts the player's hit box 0.35 units along x from the body, mirrored when the
        // body's scale x is -1. Clip length 0.25 keeps the box shown for a quarter second per
        // attack.
        DisplayHealth player = Fighter<Attack1>("Player", null, 0.35f, 0.25f);
        Set(player.GetComponent<Attack1>(), "maxBullet", 5f, "kolonya", kolonya);
        // The player's canvas gets a second bar, Ammo, after Health, so both appear on the screen
        // line in that order.
        Set(player, "bulletBar", Bar(player.canvas, "Ammo"));

        GameObject enemy = Make("Enemy", null, 0, false);
        // This fighter sits under the inactive Enemy root, so only its Instantiate copies enter
        // play. Its hit box is 0.3 out and is shown for a full second per attack.
        Set(Fighter<AIChase>("Enemy", enemy, 0.3f, 1).GetComponent<AIChase>(), "speed", 1f);

        GameObject winningCanvas = Make("WinningCanvas", null, 0, false);
        winningCanvas.AddComponent<Canvas>();
        Set(Make("Spawner", null, 0).AddComponent<EnemySpawner>(), "enemy", enemy, "winningCanvas", winningCanvas);
    }

    // A fighter: body, hit box shown by the attack clip, its script, effect and health canvas.
    static DisplayHealth Fighter<T>(string tag, GameObject parent, float reach, float clipLength) where T : MonoBehaviour
    {
        GameObject body = Make(tag, parent, 0);
        body.tag = tag;
        body.AddComponent<SpriteRenderer>();
        Box(body, 0.4f, 1);
        GameObject attackPoint = Make("AttackPoint", body, reach, false);
        Box(attackPoint, 0.3f, 0.5f);
        attackPoint.AddComponent<AttackPoint>();
        Animator animator = body.AddComponent<Animator>();
        animator.clip = attackPoint;
        animator.clipLength = clipLength;
        body.AddComponent<T>();
        GameObject effect = Make("Effect", body, 0, false);
        effect.AddComponent<SpriteRenderer>();
        Canvas canvas = Make("Canvas", body, 0).AddComponent<Canvas>();
        DisplayHealth display = body.AddComponent<DisplayHealth>();
        Set(display, "effect", effect, "canvas", canvas, "healthBar", Bar(canvas, "Health"));
        return display;
    }

    /// <summary>
    /// The object starts as a root. Parenting comes before localPosition, so x is measured from the
    /// parent, and SetActive comes last.
    /// </summary>
    static GameObject Make(string name, GameObject parent, float x, bool active = true)
    {
        var o = new GameObject(name);
        if (parent != null) o.transform.parent = parent.transform;
        o.transform.localPosition = new Vector3(x, 0);
        o.SetActive(active);
        return o;
    }

    /// <summary>
    /// Sizes are full widths. Engine's overlap check doubles the centre distance, so a 0.4-wide
    /// body and a 0.3-wide box touch when their centres are under 0.35 apart.
    /// </summary>
    static void Box(GameObject o, float width, float height) => o.AddComponent<CapsuleCollider2D>().size = new Vector2(width, height);

    static Image Bar(Canvas canvas, string name) => Make(name, canvas.gameObject, 0).AddComponent<Image>();

    /// <summary>
    /// fields alternates names and values. GetField searches the target's runtime type, so a
    /// misspelt name gives null and the call throws, as does a value whose type does not fit the
    /// field.
    /// </summary>
    static void Set(object target, params object[] fields)
    {
        for (int i = 0; i < fields.Length; i += 2)
            target.GetType().GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, fields[i + 1]);
    }
}
