/*
 * Applies each BuffDesc in its configured list to a Character target. Targets that are not
 * characters are ignored.
 */
using UnityEngine;

public class BuffCaster : MonoBehaviour 
{
	 
	[SerializeField] BuffDesc[] buffsToCast;

	public void Cast(BaseObject target)
	{
		if (target is Character) {
			Character tChar = target as Character;
			if (buffsToCast != null) {
				foreach (BuffDesc desc in buffsToCast) {
					Buff buff = tChar.addBuff (desc.buffType);
					if (buff != null) {
						// Setup runs before apply, so the duration and parameters are in place
						// when apply stamps the time and shows the icon.
						buff.setupFromBuffDesc (desc);
						buff.apply ();
					}
				}
			}
		}
	}

}
