/*
 * Drives the boss button on a stage screen. It scales the panel from the camera's aspect ratio and
 * chooses which boss portrait to show from the defeated-boss count. On a tap it loads the next
 * boss race through GameProgression.GetBossLevel and hands off to the inherited onClick. Press and
 * release events swap the rotation of the button's first child to give pressed feedback.
 */
using UnityEngine;
using System.Collections.Generic;

public class BossUIManager : StageButton
{
	public GameObject vindicator;
	public GameObject butcher;
	public GameObject wraith;
	public GameObject allBoss;
	public GameObject botao;
	public List<PackedSprite> images;
	
	// Use this for initialization
	void Start ()
	{
		IUIObject button = (IUIObject) botao.GetComponent(typeof(IUIObject));
		button.AddInputDelegate (OnBossBtnClick);
		
		Camera cam = Camera.main;
		// The scale is (1.5 × height / width) squared. A 960×640 screen gives 1.5×640/960 = 1.0,
		// so the scale stays 1. A 1024×768 screen gives 1.125, which squared is about 1.27.
		float scale = 1.5f / cam.pixelWidth * cam.pixelHeight;
		scale *= scale;
		transform.localScale = new Vector3(transform.localScale.x * scale, transform.localScale.y * scale, transform.localScale.z);
		
		UpdateBossImages();
	}
	
	private void UpdateBossImages()
	{
		// Zero races left means the boss race is open, so the portrait animations are halted.
		if (gameProgression.GetRacesNeededToNextBoss() == 0) 
		{
			vindicator.animation.Stop();
			butcher.animation.Stop();
			wraith.animation.Stop();
		}
		
		// A value of -1 means there is no next boss (tutorial not finished, no progress yet, or
		// all bosses beaten), so the whole panel's parent is destroyed.
		if (gameProgression.GetRacesNeededToNextBoss() == -1)
		{
			allBoss.gameObject.SetActiveRecursively(false);
			Destroy (transform.parent.gameObject);
		}
		else
		{
			allBoss.gameObject.SetActiveRecursively(true);
			
			// A defeated count of 0, 1 or 2 shows the butcher, wraith or vindicator respectively,
			// and any higher count removes the panel.
			if (ValteRixPlayerPrefs.GetInt("DefeatedBossCount",0)==0)
			{
				vindicator.SetActiveRecursively(false);
				wraith.SetActiveRecursively(false);
				butcher.SetActiveRecursively(true);
			}
			else if (ValteRixPlayerPrefs.GetInt("DefeatedBossCount",0) == 1)
			{
				vindicator.SetActiveRecursively(false);
				butcher.SetActiveRecursively(false);
				wraith.SetActiveRecursively(true);	
			}
			else if (ValteRixPlayerPrefs.GetInt("DefeatedBossCount",0) == 2)
			{
				butcher.SetActiveRecursively(false);
				wraith.SetActiveRecursively(false);
				vindicator.SetActiveRecursively(true);	
			}
			else
				Destroy (transform.parent.gameObject);
		}
	}
	
	void Update()
	{
		foreach (PackedSprite img in images)
		{
			if(img)
			{
				img.SetColor(img.color);
			}
		}
	}
	
	void OnBossBtnClick(ref POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			// The defeated-boss count is used directly as the story race index, so the next
			// undefeated boss is loaded.
			raceDefinition = gameProgression.GetBossLevel(ValteRixPlayerPrefs.GetInt("DefeatedBossCount",0));
			onClick();
			// The identity is used as the unpressed rotation and (0,0,1,0) as the pressed
			// one, a 180 degree turn about z.
			botao.transform.GetChild(0).rotation = new Quaternion(0,0,0,1);
		}
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS)
		{
			botao.transform.GetChild(0).rotation = new Quaternion(0,0,1,0);
		}
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE || ptr.evt == POINTER_INFO.INPUT_EVENT.MOVE_OFF ||  ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF)
		{
			botao.transform.GetChild(0).rotation = new Quaternion(0,0,0,1);
		}
	}
}
