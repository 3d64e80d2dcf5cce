/*
 * Suicide drone that enlarges its explosion and destroys itself through RemoveMe when it hits a
 * player.
 */
using UnityEngine;

public class BombDrone : AICharacter
{
    public Texture2D tex;

    public void Start()
    {
        renderer.material.mainTexture = tex;
        base.Start();
    }
    public void OnCollisionEnter(Collision Other)
    {
        if (Other.gameObject.GetComponent<PlayerController>())
        {
            // Radius doubles and damage triples before RemoveMe reads them.
            explosionRadius *= 2;
            explosionDamage *= 3;
            explosionDetail *= 2;
            shockwave = true;
            explosionDuration *= 1.5f;
            explosionObjectDuration *= 1.5f;
            explosionVolume = 1;
            RemoveMe();
            return;
        }
        base.OnCollisionEnter(Other);
    }
}
