/*
 * Hands its own GameObject to TrashMan.despawn when SelfTrash is called.
 */
using UnityEngine;

public class TrashSelf : MonoBehaviour 
{
	public void SelfTrash()
	{
		TrashMan.despawn(gameObject);
	}
}
