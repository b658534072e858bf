using System.Collections;
using UnityEngine;

/// <summary>
/// Enemy brain: faces and chases the player inside a distance band, attacks when close, and removes
/// itself once health reaches zero.
/// </summary>
public class AIChase : MonoBehaviour
{
    /// <summary>
    /// Static, so one write stops every enemy at once; it is reset by Attack1 before the scene
    /// reloads because statics survive a scene load.
    /// </summary>
    [SerializeField] internal static bool isPlayerDied = false; //to destroy the game when player is destroyed
    private GameObject player;//the enemy will follow the player
    internal float health = 100f;
    [SerializeField] internal float damage = 50f; //damage the enemy deals to the player
    [SerializeField] private float speed;//speed of the enemy

    private bool isDestroyed = false; //to stop the Update method after destroyment of enemy
    internal float distance; //distance between the player and enemy

    Animator animator;

    [SerializeField] internal float minDistance = 0.4f; //the distance between the player and the enemy when the animation starts
    [SerializeField] internal float maxDistance = 5f; //the distance between the player and the enemy when the enemy stops following to player
     
    void Start()
    {
        player = GameObject.FindWithTag("Player");//to follow the player
        animator = GetComponent<Animator>();

    }

    void FixedUpdate()
    {
        if(isPlayerDied) //when player is destroyed,enemy has to stop chasing player and running
        {
            gameObject.GetComponent<AIChase>().enabled = false; //to stop the Update method of Ai chase
            animator.SetBool("isRunning", false);
            return;
        }
        distance = Vector2.Distance(transform.position, player.transform.position); //to calculate distance between enemy and player
        Attack();
        // Started every physics step, but the coroutine only acts once because isDestroyed is set
        // before its first yield.
        StartCoroutine(WaitForDestroying());//to destroy the enemy

        // Flipping localScale.x mirrors the sprite and its child objects together.
        if ((player.transform.position - transform.position).x < 0)//to make the enemy face the player
        {
            gameObject.transform.localScale = new Vector3(-1, 1, 1);
        }
        else
        {
            gameObject.transform.localScale = new Vector3(1, 1, 1);
        }
        // Below minDistance the enemy stands still and only attacks; above maxDistance it loses
        // interest.
        if (distance >= minDistance && distance <= maxDistance)//if the distance between player and enemy is equal or less than max distance and equal or bigger than min distance,then enemy should follow the player.
        {
            animator.SetBool("isRunning", true); // to enable to isRunning in the animator to chase player
            transform.position = Vector2.MoveTowards(transform.position, player.transform.position, speed * Time.deltaTime);//to move the enemy to the player
        }
        else
        {
            animator.SetBool("isRunning", false);//when player go far away,then to disable the isRuning bool in the animator  
        }
        if(player.GetComponent<Attack1>().isDestroyed)
        {
            gameObject.GetComponent<AIChase>().enabled = false;
        }

    }
    void Attack()
    {
        if (distance <= minDistance)//if player is attacked,then anim of the enemy starts
        {
            animator.SetTrigger("Attack");
        }
    }




    /// <summary>
    /// Hides the enemy right away but keeps the object alive for 3 real seconds, so the hit effect
    /// can play before the parent is destroyed.
    /// </summary>
    public IEnumerator WaitForDestroying()
    {
        if (health <= 0 && !isDestroyed)
        {
            isDestroyed = true;
            gameObject.GetComponent<DisplayHealth>().canvas.gameObject.SetActive(false);
            gameObject.GetComponent<CapsuleCollider2D>().enabled = false;
            gameObject.GetComponent<SpriteRenderer>().enabled = false;
            gameObject.GetComponent<Animator>().enabled = false;

            yield return new WaitForSecondsRealtime(3f);
            // The counter drops only after the delay, so the spawner waits for that delay before
            // starting the next wave.
            EnemySpawner.enemyNumber--;
            Destroy(gameObject.transform.parent.gameObject);
        }
    }
}
