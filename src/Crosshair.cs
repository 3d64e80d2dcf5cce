/*
 * Tracks one enemy at a time inside this trigger volume and turns time spent over it into a lock
 * for the player's secondary weapon. OnTriggerEnter takes the first AI or player Character that is
 * not the controller's own object and registers with it through AddLock. OnTriggerStay builds up
 * lockTime; Update hands the target to the controller once lockTime reaches the weapon's lockTime.
 * SetController must run first, because every handler reads c.
 */
using UnityEngine;

public class Crosshair : MonoBehaviour {
	
	public PlayerController c;
	public Character Target;
	public float lockTime;
	public float unlockTime;
	public AudioClip lockingLoop;
	public AudioClip lockSound;
	
	public void SetController(PlayerController p)
	{
		c = p;
	}
	
	public void OnTriggerEnter (Collider Other)
	{
		if(Target==null && c && Other.GetComponent<Character>() && Other.gameObject != c.gameObject && (Other.GetComponent<AICharacter>() || Other.GetComponent<PlayerController>()))
		{
			Target = Other.GetComponent<Character>();
			Target.AddLock(this);
			
			// The locking loop plays only for weapons that need a lock time, and only when the new
			// target is not already the controller's locked target.
			if(c.Secondary.w.lockTime!=0)
			{
				if(c.Target!=null)
				{
					if(c.Target!=Other.GetComponent<Character>())
					{
					c.audio.loop = true; 
					c.audio.clip = lockingLoop;
					c.audio.Play();
					}
				}
				else
				{
					c.audio.loop = true; 
					c.audio.clip = lockingLoop;
					c.audio.Play();
				}
			}
		}
	}
	
	public void OnTriggerStay (Collider Other)
	{
		if(Target && Other.gameObject == Target.gameObject && c.Secondary.w.lockTime!=0)
		{
			// Stay time adds up across frames. With a weapon lockTime of 1.5, a lock takes about
			// 90 stay frames at 60 fps.
			lockTime+=Time.deltaTime;
			unlockTime = 0;
		}
	}
	
	public void OnTriggerExit (Collider Other)
	{
		if(Target && Other.gameObject == Target.gameObject)
		{
			Target = null;
			lockTime = 0;
 			c.audio.Stop();
		}
	}
	
	public void Update()
	{
		if(c &&  Target!=null)
		{
			if(c.Secondary.w.lockTime!=0 && lockTime>=c.Secondary.w.lockTime && c.Target!=Target)
			{
				c.Target = Target;
				c.audio.Stop();
				c.audio.PlayOneShot(lockSound);
			}
			
			// unlockTime grows every frame and is reset only by OnTriggerStay, so three seconds
			// without a stay clears the controller's target.
			if(unlockTime >= 3)
			{
				c.Target = null;
			}
		}
		
		unlockTime+=Time.deltaTime;
	}
	
	/// <summary>
	/// Clears both timers and stops the audio, but keeps Target.
	/// </summary>
	public void ResetLock()
	{
		lockTime = 0;
		unlockTime = 0;
		c.audio.Stop();
	}
}
