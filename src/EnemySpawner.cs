using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class EnemySpawner : MonoBehaviour
{
    /// <summary>
    /// Counts live enemies across all spawners; each enemy decrements it after its death delay.
    /// </summary>
    [SerializeField] internal static int enemyNumber = 0; //copies of enemy,
    [SerializeField] GameObject enemy; //enemy to be instantiated
    [SerializeField] GameObject winningCanvas; // to restart the game
    float randPos; // position of enemy will be instantiated,randomly
    int numberOfWaves = 0; 
    void Update()
    {
        if(numberOfWaves<2)//number of waves,spawns
        {
            // Started every frame, but waves begin only when enemyNumber is 0, and the counter
            // rises before the first yield.
            StartCoroutine(SpawnEnemies());
        }
        else //when the wave is >= 2, display the canvas
        {
            // The active check stops SceneReset from being queued again on every frame.
            if (!winningCanvas.activeInHierarchy && enemyNumber == 0)
            {
                winningCanvas.SetActive(true);
                Invoke("SceneReset", 3f);
            }
        }
    }

    IEnumerator SpawnEnemies() 
    {
        if (enemyNumber == 0)
        {
            numberOfWaves++;
            Debug.Log(numberOfWaves);
            for (int i = 0; i < 5; i++) 
            {
                randPos = Random.Range(-9f, 9f);
                Instantiate(enemy, new Vector3(randPos,0, 0), Quaternion.identity); // spawnes the enemies in a certain wave for a certain time
                enemyNumber++;
                // Spawns are spaced 2 seconds apart, so a wave of five takes about 8 to 10 seconds
                // to appear.
                yield return new WaitForSeconds(2f);
            }
        }
    }

    internal void SceneReset()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
}
