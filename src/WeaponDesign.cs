/*
 * Equipment design shared by weapons: a damage string, speed, a critical value and a sound
 * material name.
 */
using System;
using UnityEngine;
using DG.Tweening;

[System.Serializable]
public class WeaponDesign : EquipmentDesign
{
    public string damage;
    public float speed;
    public float critical;
    public string soundMaterial;
}
