using System.Collections;
using UnityEngine;

/// <summary>
/// Thrown bottle: spins at a random rate, damages the first enemy it touches, then hides and
/// removes itself.
/// </summary>
public class Kolonya : MonoBehaviour
{
    /// <summary>
    /// Static and shared with Attack1, which also destroys the thrown object after this delay
    /// whether or not it has hit anything.
    /// </summary>
    [SerializeField] internal static float destroyTimer = 3;
    [SerializeField] private float damage;
    [SerializeField] private float[] speedRotation = { -3f, -2, -1, 1, 2, 3 }; //to create dynamics in rotation
    [SerializeField] internal float velocity; //velocity of the kolonya
    private float defaultRotationSpeed = 360; //i just used in for start,default speed of the rotation
    private float rand; //to select a rotation speed for kolonya
    [SerializeField] private GameObject HitEffect; // animation prefab when kolonya destroyed or hit the enemy
    private bool isBeingDestroyed = false; // prevents to rotation when the kolonya destroyed
    void Start()
    {
        // Picks a multiplier for the spin rate and direction. For example, -2 gives 720 degrees
        // per second clockwise.
        rand = speedRotation[Random.Range(0, speedRotation.Length)];
    }

    private void OnTriggerEnter2D(Collider2D other) //for collidng with enemys
    {
        if (other.CompareTag("Enemy") && !isBeingDestroyed) // only the first enemy touched takes damage
        {
            AIChase ai = other.GetComponent<AIChase>();
            ai.health -= damage;

            HitEffect.SetActive(true);

            if (ai.health <= 0)
            {
                DisplayHealth displayHealth = other.GetComponent<DisplayHealth>();
                displayHealth.effect.SetActive(true);
                displayHealth.enabled = false; // to stop seeing the canvas
            }
            StartCoroutine(DestroyKolonya());
        }
    }
    void RotateKolonya()
    {
        if (!isBeingDestroyed)
        {
            transform.Rotate(0, 0, rand * defaultRotationSpeed * Time.deltaTime);
        }
    }

    void FixedUpdate()
    {
        RotateKolonya();
    }

    /// <summary>
    /// Hides the bottle and turns off its physics instead of destroying it at once, so the hit
    /// effect can finish playing first.
    /// </summary>
    IEnumerator DestroyKolonya()
    {
        gameObject.GetComponent<Renderer>().enabled = false;
        gameObject.GetComponent<CapsuleCollider2D>().enabled = false;
        gameObject.GetComponent<Rigidbody2D>().simulated = false;
        HitEffect.SetActive(true);
        transform.Rotate(Vector3.zero);
        isBeingDestroyed = true;
        yield return new WaitForSeconds(destroyTimer);
        Destroy(gameObject);
    }
}
