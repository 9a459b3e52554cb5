/*
 * Armor subtype whose Start and Update are empty and do not call the base versions.
 */
using UnityEngine;

public class Shield : Armor
{
	public Shield() {}

	protected override void Start()
	{

	}

	protected override void Update()
	{

	}
}
