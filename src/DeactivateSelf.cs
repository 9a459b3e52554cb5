using UnityEngine;

public class DeactivateSelf : MonoBehaviour {
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Public with no arguments, so a UnityEvent or animation event can call it.
    /// </summary>
    public void DeactivateByEvent()
    {
        gameObject.SetActive(false);
    }
}
