/*
 * Holds a serialized name text reference; Start and Update are empty.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

public class MapMarkHUD : MonoBehaviour
{
    [SerializeField]
    protected Text namePanelText;

    void Start()
    {
        
    }

    void Update()
    {
    
    }
}
