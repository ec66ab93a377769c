/*
 * At Start, tints every body sprite whose material name starts with HSVCarAtlas to a fixed color
 * and remembers its old color. Once the parent Destructible's relative life is at most 1, it
 * deactivates its own object tree and restores those colors. oldColors and spritesHSV are filled
 * together, so index i of one matches index i of the other.
 */
using UnityEngine;
using System.Collections.Generic;

public class CarShieldCheck : MonoBehaviour {
	private Destructible life;
	private List<Color> oldColors;
	private List<PackedSprite> spritesHSV;
	
	private void Start() {
		life = transform.parent.GetComponent<Destructible>();
		
		Transform bodyGraphics = transform.parent.FindChild("BodyGraphics");
		PackedSprite[] sprites = bodyGraphics.GetComponentsInChildren<PackedSprite>();
		oldColors = new List<Color>();
		spritesHSV = new List<PackedSprite>(); 
		foreach (PackedSprite sprite in sprites) {
			if (sprite.renderer.material.name.StartsWith("HSVCarAtlas")) {
				spritesHSV.Add(sprite);
				oldColors.Add(sprite.color);
				sprite.SetColor(new Color32(0x00, 0x00, 0x4c, 0xff));
			}
		}
	}
	
	private void Update() {
		if (life.GetRelativeLife() <= 1) {
			// A deactivated object gets no more Update calls, so the restore below runs once.
			gameObject.SetActiveRecursively(false);
			for (int i = 0; i < spritesHSV.Count; i++) {
				spritesHSV[i].SetColor(oldColors[i]);
			}
		}
	}
}
