/*
 * Design data for a powerup: a type string and an integer effect value.
 */
using System;
using UnityEngine;

[System.Serializable]
public class PowerupDesign : ItemDesign
{
    public string type;
    public int effect;
}
