/*
 * Holds one additive delta and one multiplicative rate; Integrate accumulates onto this instance,
 * so Reset must come first.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharAttributeModifier : MonoBehaviour
{
	private float delta;

	private float rate = 1f;

	public CharAttributeModifier() 
	{
	}

	public float Modify(float var)
	{
		return var * this.rate + this.delta;
	}

	public void Reset()
	{
		this.delta = 0f;
		this.rate = 1f;
	}

	/// <summary>
	/// E.g. (delta 2, rate 1.5) and (3, 2) give delta 5, rate 3, so Modify(10) = 35.
	/// </summary>
	public CharAttributeModifier Integrate(List<CharAttributeModifier> list)
	{
		foreach (CharAttributeModifier current in list)
		{
			this.delta += current.delta;
			this.rate *= current.rate;
		}
		return this;
	}

}
