/*
 * Finds a skill sprite by exact name with a linear scan, returning the first match or null.
 */
using UnityEngine;

public class ResourcesManager : MonoBehaviour
{
	public Sprite[] skill_sprites = new Sprite[0];

	public Sprite getSillIcon (string key)
	{
		for (int i = 0; i < skill_sprites.Length; i++) {
			if (skill_sprites [i].name == key) {
				return skill_sprites [i];
			}
		}
		return null;
	}
}
