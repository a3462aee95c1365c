/*
 * Asset that holds the sound effect clips; OnEnable builds a lookup from each Effect value to its
 * clip, which GetEffectClip then reads.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioData : ScriptableObject
{
	public AudioClip ButtonClick;
	public AudioClip Collect1;
	public AudioClip Collect2;
	public AudioClip Collect3;
	public AudioClip PushFail;
	public AudioClip Push;
	public AudioClip Win;

	private Dictionary<Effect, AudioClip> effectToClipMap;
	
	private void OnEnable ()
	{
		effectToClipMap = new Dictionary<Effect, AudioClip> {
			{Effect.CLICK, ButtonClick },
			{Effect.COLLECT1, Collect1 },
			{Effect.COLLECT2, Collect2 },
			{Effect.COLLECT3, Collect3 },
			{Effect.PUSH_FAIL, PushFail },
			{Effect.PUSH, Push },
			{Effect.WIN, Win }
		};
	}

	public AudioClip GetEffectClip (Effect effect)
	{
		// An Effect value missing from the map throws KeyNotFoundException; a mapped but
		// unassigned clip returns null.
		return effectToClipMap [effect];
	}
}
