/*
 * Drives the player: FixedUpdate moves it with the arrow keys, puts the main camera at its x,
 * clamps it to x -9 to 9 and checks for death, while Update reads F, D, S and R for punch, kick,
 * throw and reload. Throws launch a kolonya prefab the way the player faces and spend bulletsLeft,
 * which Reload refills over time while filling DisplayHealth's bullet bar. Short coroutines set
 * and clear isAttacking, isShooting and isReloading to pause movement, space out throws and block
 * throwing and reloading during a reload. At zero health the shared AIChase.isPlayerDied flag
 * halts enemies and the scene reloads.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Attack1 : MonoBehaviour
{
    Animator animator;
    string Attack_Tag = "Attack";
    string Run_Tag = "isRunning";

    [SerializeField] float shootingCooldown = 0.5f;

    [SerializeField] internal float health = 100f;
    [SerializeField] float speed = 1.5f;
    [SerializeField] internal int damage = 50;

    [SerializeField] float reloadTime = 5f;

    private bool isAttacking = false;
    private bool isReloading = false;
    private bool isShooting = false;
    internal bool isDestroyed = false; //to stop the Update method after destroyment of player
    [SerializeField] internal float maxBullet;
    internal float bulletsLeft; // cannot smaller than 0

    [SerializeField] GameObject circle;
    [SerializeField] GameObject kolonya;

    
    void Start()
    {
        animator = GetComponent<Animator>();
        bulletsLeft = maxBullet;
    }

    void FixedUpdate()
    {
        if (isDestroyed) //to stop the Update method after destroyment of player
        {
            return;
        }
        Move();
        Camera.main.transform.position = new Vector3(gameObject.transform.position.x, -0.2f, -10f);
        Vector3 pos = transform.position;
        // Clamping after Move caps the player at x -9 to 9, the same range EnemySpawner spawns
        // enemies in.
        pos.x = Mathf.Clamp(pos.x, -9f, 9f); //to stop at the invisible wall
        transform.position = pos;
        // Started every physics step, but DestroyPlayer does nothing until health is at or below
        // zero, and isDestroyed lets its teardown run once.
        StartCoroutine(DestroyPlayer());
    }

    // Key-down holds for one frame only, so the keys are read in Update, which runs once a frame.
    void Update()
    {
        if (!isDestroyed)
        {
            Attack();
        }
    }

    void Attack()
    {
        // The else-if chain takes one action per frame in the order F, D, S, R; S and R are
        // ignored while a reload runs.
        if (Input.GetKeyDown(KeyCode.F))
        {
            animator.SetTrigger(Attack_Tag);
            StartCoroutine(WaitAttackBeforeMove());
        }
        else if (Input.GetKeyDown(KeyCode.D))
        {
            animator.SetTrigger("Kicking");
            StartCoroutine(WaitAttackBeforeMove());
        }
        else if (!isReloading && Input.GetKeyDown(KeyCode.S))
        {
            Shoot();
        }
        else if (!isReloading && Input.GetKeyDown(KeyCode.R))
        {
            StartCoroutine(Reload());
        }
    }

    void Move()
    {
        // isAttacking, held for 0.25 seconds after a punch, kick or throw, freezes movement, and
        // the running bool keeps its last value meanwhile.
        if (!isAttacking)
        {
            if (Input.GetKey(KeyCode.RightArrow))
            {
                animator.SetBool(Run_Tag, true);
                gameObject.transform.localScale = new Vector3(1, 1, 1);
                gameObject.transform.position += new Vector3(speed * Time.deltaTime, 0);
            }
            else if (Input.GetKey(KeyCode.LeftArrow))
            {
                animator.SetBool(Run_Tag, true);
                gameObject.transform.localScale = new Vector3(-1, 1, 1);
                gameObject.transform.position -= new Vector3(speed * Time.deltaTime, 0);
            }
            else
            {
                animator.SetBool(Run_Tag, false);
            }
        }
    }

    void Shoot()
    {
        if (!isShooting)
        {
            GameObject kolonyaIns = Instantiate(kolonya, transform.position, Quaternion.identity);
            bulletsLeft--;
            float kolVelocity = kolonyaIns.GetComponentInChildren<Kolonya>().velocity;
            // Move leaves localScale.x at 1 or -1, so the impulse points the way the player faces.
            if (gameObject.transform.localScale.x == 1)
            {
                kolonyaIns.GetComponentInChildren<Rigidbody2D>().AddForce(new Vector2(kolVelocity, 0), ForceMode2D.Impulse);

            }
            else if (gameObject.transform.localScale.x == -1)
            {
                kolonyaIns.GetComponentInChildren<Rigidbody2D>().AddForce(new Vector2(-1 * kolVelocity, 0), ForceMode2D.Impulse);
            }
            StartCoroutine(WaitAttackBeforeMove()); // KARAKTERİN KOLONYA ATTIKTAN SONRA "MOVE" FONKSİYONUNU DEVEREYALMAMASII İÇİN BEKLEİORUM
            // Throwing the last bullet starts Reload instead of the cooldown: with maxBullet 3,
            // the third throw leaves 0 and reloads.
            if(bulletsLeft == 0)
            {
                StartCoroutine(Reload());
            }
            else
            {
                StartCoroutine(WaitForShooting(shootingCooldown));
            }
            
            StartCoroutine(DestroyKolonya(kolonyaIns));
        }
    }

    IEnumerator WaitAttackBeforeMove() // the character using this method only when pressing F,D ,S key.
    {
        isAttacking = true;
        yield return new WaitForSeconds(0.25f);
        isAttacking = false;
    }


    IEnumerator Reload()
    {
        isReloading = true;
        // The reload resumes from the share still loaded: with 2 of 4 bullets and reloadTime 5,
        // elapsedTime starts at 2.5, so 2.5 seconds remain; an empty clip waits the full 5, a full
        // one finishes at once.
        float elapsedTime = (bulletsLeft / maxBullet) * reloadTime;
        while (elapsedTime < reloadTime)
        {
            elapsedTime += Time.deltaTime;
            gameObject.GetComponent<DisplayHealth>().bulletBar.fillAmount = ((elapsedTime / reloadTime)*0.85f);
            yield return null;
        }
        gameObject.GetComponent<DisplayHealth>().bulletBar.fillAmount = 0.85f;
        isReloading = false;
        bulletsLeft = maxBullet;
    }
    IEnumerator WaitForShooting(float coolDown)
    {
        isShooting = true;
        yield return new WaitForSeconds(coolDown);
        isShooting = false;
    }

    IEnumerator DestroyKolonya(GameObject kolonyaIns)
    {
        yield return new WaitForSeconds(Kolonya.destroyTimer);
        Destroy(kolonyaIns);
    }

    public IEnumerator DestroyPlayer()
    {
        if (health <= 0 && !isDestroyed)
        {
            isDestroyed = true;
            AIChase.isPlayerDied = true;//static, so that every copy of the enemy stops
            gameObject.GetComponent<CapsuleCollider2D>().enabled = false;
            gameObject.GetComponent<SpriteRenderer>().enabled = false;
            gameObject.GetComponent<DisplayHealth>().canvas.enabled = false;

            yield return new WaitForSecondsRealtime(3f);
            // These statics outlive the scene reload, so they are reset first; otherwise the new
            // scene's enemies would stay halted and the spawner's count would carry over.
            AIChase.isPlayerDied = false;
            EnemySpawner.enemyNumber = 0;
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }
    }
}
