/*
 * Applies a configured list of buffs to a target when it is a Character; other targets are
 * ignored.
 */
using UnityEngine;

public class BuffCaster : MonoBehaviour {
	[SerializeField]
	private BuffDesc[] buffsToCast;

	public void Cast(BaseObject target) {
		if (target is Character) {
			Character ch = target as Character;
			if (buffsToCast != null) {
				foreach (BuffDesc buff in buffsToCast) {
					Buff b = ch.addBuff(buff.buffType);
					// addBuff may return null, and that buff is skipped. Otherwise it is
					// configured from its description before apply.
					if (b != null) {
						b.setupFromBuffDesc(buff);
						b.apply();
					}
				}
			}
		}
	}

}
