using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Souls that fly from a spot to a target; onArrive runs once per soul when it lands.
/// </summary>
public class SoulParticles : MonoBehaviour
{
	public float flyTime = 0.6f;

	public void play(Camp camp, int count, Vector3 from, GameObject target, Vector3 targetOffset, Action<ParticleSystem.Particle> onArrive)
	{
		StartCoroutine(fly(count, target, onArrive));
	}

	IEnumerator fly(int count, GameObject target, Action<ParticleSystem.Particle> onArrive)
	{
		yield return new WaitForSeconds(flyTime);
		// Souls whose target is gone are lost.
		for (int i = 0; i < count && target; i++)
		{
			onArrive(default(ParticleSystem.Particle));
		}
	}
}
