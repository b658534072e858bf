/*
 * Applies melee damage from a trigger collider on a fighter's child object: the player's
 * Attack1.damage goes to a touched enemy's AIChase.health, and an enemy's AIChase.damage goes to
 * the touched player's Attack1.health.
 */
using UnityEngine;

public class AttackPoint : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D other)
    {
        var parentObj = gameObject.transform.parent; // tag i karşılaştırmak için playerparent'ı alıyorum
        // The parent check keeps an enemy's own hit point from damaging other enemies.
        if (other.gameObject.CompareTag("Enemy") && !parentObj.CompareTag("Enemy"))
        {
            AIChase aIChase = other.GetComponent<AIChase>();
            aIChase.health -= gameObject.GetComponentInParent<Attack1>().damage;

            // At zero health the death effect shows; the death itself is handled by the target's
            // own script.
            if (aIChase.health <= 0)
            {
                DisplayHealth displayHealth = other.GetComponent<DisplayHealth>();
                displayHealth.effect.SetActive(true);
                displayHealth.enabled = false; // to stop seeing the canvas
            }
        }
        else if (other.gameObject.CompareTag("Player"))
        {
            Attack1 attack1 = other.GetComponent<Attack1>();
            attack1.health -= gameObject.GetComponentInParent<AIChase>().damage;

            if (attack1.health <= 0)
            {
                DisplayHealth displayHealth = other.GetComponent<DisplayHealth>();
                displayHealth.effect.SetActive(true);
            }
        }
    }
}
