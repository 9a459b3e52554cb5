/*
 * Design data for a potion: an effect name, two numeric parameters and a sound name.
 */
using System;
using UnityEngine;

[System.Serializable]
public class PotionDesign : ItemDesign
{
    public string effect;
    public float param1;
    public float param2;
    public string sound;
}
