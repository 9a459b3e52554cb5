/*
 * Weapon design for melee weapons. It adds no fields, so it differs from WeaponDesign only by
 * type.
 */
using System;
using UnityEngine;

[System.Serializable]
public class MeleeWeaponDesign : WeaponDesign
{
}
