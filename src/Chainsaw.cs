/*
 * Each frame a Hitbox stays in the trigger, it takes damage scaled by frame time, sparks spawn,
 * and non-player rigidbodies are pushed away. Contact swaps the idle loop for a random chop clip.
 * Update then fades that clip over a 0.5 second countdown and restores idle.
 */
using UnityEngine;
using System;

public class Chainsaw : MonoBehaviour {
    float chopCountDown = 0;
    public GameObject sparks;
    public AudioClip idle;
    public AudioClip[] chops;
    public float spinRate;
    public float damage = 3;

    public float audioMultiplier = 1f;
    public float pitchMultiplier = 1f;
    // Use this for initialization
    void Start () {
	    if(idle) {
		    audio.volume = audioMultiplier;
		    audio.clip = idle;
		    audio.Play();
	    }
    }
	
    void OnTriggerStay(Collider Other) {
	    if(Other.GetComponent<Hitbox>() != null) {
		    if(Other.gameObject.GetComponent<Hitbox>() != null) Other.gameObject.GetComponent<Hitbox>().ApplyDamage(damage*Time.deltaTime, "kinetic");
		    Instantiate(sparks, transform.position, Quaternion.identity);
		    if(!Other.GetComponent<PlayerController>() && Other.rigidbody) {
			    Other.rigidbody.AddForce((Other.transform.position - transform.position).normalized*damage*500*Time.deltaTime);
		    }
		    // Each contact resets the countdown to 0.5 seconds. Update then lowers pitch from
		    // about 1.0 to 0.833 as it runs out.
		    chopCountDown = 0.5f;
		    // A chop is picked only while idle plays, so it is not restarted every frame of
		    // contact.
		    if(audio.clip == idle && chops.Length > 0) {
			    int counter = UnityEngine.Random.Range(0, chops.Length);
			    audio.clip = chops[counter];
			    audio.Play();
		    }
	    }
    }

    // Update is called once per frame
    void Update () {
	    if(chopCountDown <= 0 && audio.clip != idle && idle) {
		    audio.volume = audioMultiplier;
		    audio.pitch = 1 * pitchMultiplier;
		    audio.clip = idle;
		    audio.Play();
	    }

	    if(chopCountDown > 0) {
		    audio.volume = chopCountDown*5*audioMultiplier;
		    audio.pitch = (chopCountDown/3 + 0.833f) * pitchMultiplier;
	    }
	    chopCountDown -= Time.deltaTime; 
    }
}
