/*
 * Equipment design for wands: capacity, charge time, a damage string, speed, a bullet name and a
 * sound.
 */
using System;
using UnityEngine;

[System.Serializable]
public class WandDesign : EquipmentDesign
{
    public int capacity;
    public int chargeTime;
    public string damage;
    public float speed;
    public string bullet;
    public string sound;
}
