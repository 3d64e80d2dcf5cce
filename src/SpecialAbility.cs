/*
 * Unity component holding shared ability settings and ammo, with empty virtual Activate and
 * Deactivate hooks that subclasses can override.
 */
using UnityEngine;

public class SpecialAbility : MonoBehaviour
{
    public PlayerController p;
    public SpecialConfig s;

    public float cooldown;
    public GameObject effect;
    public float ammoUsage;
    public AudioClip loopSound;
    public AudioClip[] activateSounds;
    public AudioClip[] deactivateSounds;
    protected bool readySoundPlayed = true;
    protected float lastUse = -999;
    public float ammo = 50f;

    public virtual void Activate()
    {

    }

    public virtual void Deactivate()
    {

    }

    public float GetAmmo()
    {
        // Scales ammo to a fraction of 100, so the default 50 returns 0.5.
        return ammo / 100;
    }
}
