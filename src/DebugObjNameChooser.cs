/*
 * Builds one button per string in a list under a content transform, and each button passes its own
 * string to a shared callback; closeSelf hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class DebugObjNameChooser : MonoBehaviour {

    public Transform contentViewTrans;
    public GameObject itemButtonPrefab;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void setup(List<string> list, Action<string> buttonAction)
    {
        foreach (var s in list)
        {
            var buttonObj = GameObject.Instantiate(itemButtonPrefab);
            // Passing false keeps the prefab's local layout instead of its world position.
            // Repeated setup calls append buttons without removing earlier ones.
            buttonObj.transform.SetParent(contentViewTrans.transform, false);
            var button = buttonObj.GetComponent<Button>();
            button.GetComponentInChildren<Text>().text = s;
            // Each iteration has its own foreach variable, so every listener receives the string
            // shown on its own button.
            button.onClick.AddListener(() =>
            {
                buttonAction(s);
            });
        }
    }

    public void closeSelf()
    {
        gameObject.SetActive(false);
    }
}
