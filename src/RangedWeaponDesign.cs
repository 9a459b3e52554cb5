/*
 * Weapon design for ranged weapons, adding a range, a bullet name and a firing sound.
 */
using System;
using UnityEngine;


[System.Serializable]
public class RangedWeaponDesign : WeaponDesign
{
    public int range;
    public string bullet;
    public string fireSound;
}
