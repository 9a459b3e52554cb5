using UnityEngine;

/// <summary>
/// Keeps the camera over its target, at the camera's own depth.
/// </summary>
public class CameraFollowChar : MonoBehaviour
{
	Transform target;

	public void SetTarget(Transform t)
	{
		target = t;
	}

	void LateUpdate()
	{
		if (target)
		{
			transform.position = new Vector3(target.position.x, target.position.y, transform.position.z);
		}
	}
}
