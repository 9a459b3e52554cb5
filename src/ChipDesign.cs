/*
 * Design data for a chip piece of equipment, with the same stat fields as ArmorDesign.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ChipDesign : EquipmentDesign
{
    public int HP;
    public int STR;
    public int ACC;
    public int CRI;
    public int AC;
    public int SPEED;
    public int ATK_SPD;
    public int INF_SPD;
}
