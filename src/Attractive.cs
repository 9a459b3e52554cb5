/*
 * Decides whether an object attracts a character by intersecting two flag masks. Any shared bit
 * counts as a match.
 */
using UnityEngine;

/**
 * 吸引性物件，可以吸引特定類型的 Character
 */
public class Attractive : MonoBehaviour {
    [SerializeField, EnumFlagAttribute]
    protected AttractType attractMask;


    /**
     * 對應吸引性種類是否有交疊，檢查是否可以吸引該 Character
     */
    public bool CanAttract(Character ch)
    {
	    // Example: a mask of 0b011 against a type of 0b010 leaves 0b010, which is non-zero, so it
	    // returns true.
	    return (attractMask & ch.AttractableType) != 0; //交集
    }
}
