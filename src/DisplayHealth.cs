/*
 * Each physics step, keeps the health bar and, for the player, the bullet bar in step with the
 * Attack1 or AIChase values, choosing the source by tag. Health is divided by 100, the starting
 * health of both.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class DisplayHealth : MonoBehaviour //to display the health of the enemy on the top of enemys head
{ 
    [SerializeField] internal GameObject effect; 
    [SerializeField] Image healthBar;
    [SerializeField] internal Canvas canvas;
    [SerializeField] internal Image bulletBar;
    [SerializeField] internal Canvas bulletCanvas;
    void FixedUpdate()
    {
        MonitorTheCanvas();
    }
    
    void MonitorTheCanvas()
    {
        if (gameObject.CompareTag("Player"))
        {
            healthBar.fillAmount = gameObject.GetComponent<Attack1>().health / 100f;
            // A full clip fills the bar to 0.85, the same scale Reload uses.
            bulletBar.fillAmount = (gameObject.GetComponent<Attack1>().bulletsLeft / gameObject.GetComponent<Attack1>().maxBullet) * 0.85f;
        }
        else if (gameObject.CompareTag("Enemy"))
        {
            healthBar.fillAmount = gameObject.GetComponent<AIChase>().health / 100f;
        }
    }

    /// <summary>
    /// Shows the canvas for three seconds, then hides it.
    /// </summary>
    public IEnumerator DisplayHealthOnDamage()
    {
        canvas.enabled = true;
        yield return new WaitForSeconds(3f);
        canvas.enabled = false;
    }
}
