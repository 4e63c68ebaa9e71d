/*
 * Runs delayed one-shot actions from three inspector lists: animator triggers, object or collider
 * toggles, and audio play or stop. Each item counts its delay down in Update and fires once when
 * the delay drops below zero while the item is unfinished. When every item has finished, the whole
 * object is destroyed unless doNotDestroyMe is set. With LoopAllAudios, the audio list instead
 * plays in an endless cycle through soundWait, which also keeps the object alive.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class EffectOnOffController : MonoBehaviour
{

	
	[Serializable]
	public class AnimationControllerItem
	{
		
		public Animator animator;
		public string trigger;
		public float delay;
		public bool finish;
		
		
		public void Play()
		{
			finish = true;
			animator.SetTrigger(trigger);
		}
		
		
		public void Update()
		{
			delay -= Time.deltaTime;
			if (delay < 0 && !finish) {
				Play();
			}
		}
		
	}

	[Serializable]
	public class ObjectOnOff{
		public GameObject gameObject;
	public Collider collider;
		public bool on;
		public float delay;
		public bool finish;
		
		public void Start(){
			finish = true;
		if (gameObject != null) {
			gameObject.SetActive(on);
		}
		if (collider != null) {
			collider.enabled = on;
		}
		}
		
		public void Update()
		{
			delay -= Time.deltaTime;
			if (delay < 0 && !finish) {
				Start();
			}
		}
	}
	
	[Serializable]
	public class AudioOnOff
	{
		
		public AudioSource audioObject;
		public bool on;
		public float delay;
		public bool finish;
		
		public void Start()
		{
			finish = true;
			if (on) {
				audioObject.time = 0;
				audioObject.Play();
			}
			else {
				audioObject.Stop();
			}
		}
		
		
		public void Update()
		{
			delay -= Time.deltaTime;
			if (delay < 0 && !finish) {
				Start();
			}
		}
		
	}
	
	
	public bool doNotDestroyMe;
	public List<AnimationControllerItem> AnimationItems;
	public List<ObjectOnOff>ObjectsOnOff;
	public bool LoopAllAudios;
	int audioIndex;
	public List<AudioOnOff> AudioItem;

	// Use this for initialization
	void Start () {
		if (LoopAllAudios && AudioItem.Count > 0) {
			StartCoroutine(soundWait(AudioItem[audioIndex].delay));
		}
	}

	/// <summary>
	/// Each item waits its own delay before playing, then the index wraps. With delays 1, 2 and 3,
	/// items 0, 1 and 2 play at 1 s, 3 s and 6 s, then item 0 plays again at 7 s.
	/// </summary>
	IEnumerator soundWait(float time){
		yield return new WaitForSeconds(time);
		AudioItem [audioIndex].Start ();
		audioIndex++;
		if (audioIndex >= AudioItem.Count) {
			audioIndex = 0;
		}
		StartCoroutine(soundWait(AudioItem[audioIndex].delay));
	}

	// Update is called once per frame
	void Update ()
	{
		
		// Stays true only if no item in any list is still pending. With empty lists and no
		// looping, the object is destroyed on its first Update.
		bool shouldBeDestroyed = true;
		
		foreach (AnimationControllerItem controllerItem in AnimationItems) {
			
			if (!controllerItem.finish) {
				controllerItem.Update();
				shouldBeDestroyed = false;
			}
		}

		foreach (ObjectOnOff controllerItem in ObjectsOnOff) {
			
			if (!controllerItem.finish) {
				shouldBeDestroyed = false;
				controllerItem.Update();
			}
		}
	
		if (!LoopAllAudios) {
			foreach (AudioOnOff audioItem in AudioItem) {
				if (!audioItem.finish) {
					shouldBeDestroyed = false;
					audioItem.Update();
				}
			}
		} else {
			shouldBeDestroyed = false;
		}
		
		if (!doNotDestroyMe && shouldBeDestroyed) {
			Destroy(gameObject);
		}
	}
	
	
	/// <summary>
	/// Only finish is reset, not delay, so items whose delay is already below zero fire again on
	/// the next Update.
	/// </summary>
	public void StartAllFinished()
	{
		
		foreach (AnimationControllerItem controllerItem in AnimationItems) {
			controllerItem.finish = false;
		}
		foreach (ObjectOnOff controllerItem in ObjectsOnOff) {
			controllerItem.finish = false;
		}
		
		foreach (AudioOnOff audioItem in AudioItem) {
			audioItem.finish = false;
		}
		
	}
}
