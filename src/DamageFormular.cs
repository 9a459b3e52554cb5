/*
 * Holds a dice expression made of a roll count, a die size and a flat bonus. It is built from
 * three numbers or from text such as "2d12 + 4", and can be rolled or turned back into text.
 * rollDamage sums only the dice, while rollBombDamage also adds the bonus.
 */
using System;
public class DamageFormular
{
	public int damageRolls;
	public int damageDiceSize;
	public int damageBonus;
	
	public DamageFormular (int r, int d, int b) {
		damageRolls = r;
		damageDiceSize = d;
		damageBonus = b;
	}
	
	//2d12 + 4
	public DamageFormular (string formular) {
		// Splitting "2d12 + 4" on "d" and "+" gives "2", "12 " and " 4". Without a "+" there are
		// only two parts, and the bonus stays 0.
		var s = formular.Split(new string[]{"d","+"},StringSplitOptions.None);
		damageRolls = int.Parse(s[0].Trim());
		damageDiceSize = int.Parse(s[1].Trim());
		if (s.Length > 2) {
			damageBonus = int.Parse(s[2].Trim());
		}
	}
	
	public int rollDamage() {
		int damage = 0;
		for (int i = 0; i < damageRolls; i ++) {
			damage += RandomExt.IntRange(1,damageDiceSize);
		}
		return damage;
	}

    public int rollBombDamage() {
        int damage = 0;
        for (int i = 0; i < damageRolls; i ++) {
            damage += RandomExt.IntRange(1,damageDiceSize);
        }
        damage += damageBonus;
        return damage;
    }


	public string getDesc() {
		// Only a positive bonus is shown: 2, 6, 0 gives "2d6", and 2, 6, 4 gives "2d6 +4".
		string desc = damageRolls + "d" + damageDiceSize;
		if (damageBonus > 0) {
			desc +=  " +" + damageBonus;
		}
		return desc;
	}
	
}
