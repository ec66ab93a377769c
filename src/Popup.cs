/*
 * Shows a message with optional OK and Cancel buttons, and offers coroutines that wait for a
 * press, a timeout or both before optionally destroying the popup object. All waiting goes through
 * two shared flags: okPressed, which either button sets, and waiting, which the timer, the end of
 * WaitForOK or any SetOKButtonHidden call clears.
 */
using UnityEngine;
using System.Collections;

public class Popup : MonoBehaviour
{
	public bool okPressed;
	public UIButton buttonOK;
	public UIButton buttonCancel;
	public SpriteText text;
	
	private bool waiting = true;
	
	private void Awake()
	{
		okPressed = false;
		SetOKButtonHidden(false, true);
	}
	
	/// <summary>
	/// Besides showing or hiding the buttons, this resets both flags, so each call cancels any
	/// pending press or wait.
	/// </summary>
	private void SetOKButtonHidden(bool okHidden, bool cancelHidden)
	{
		buttonOK.gameObject.SetActiveRecursively(!okHidden);
		buttonCancel.gameObject.SetActiveRecursively(!cancelHidden);
		okPressed = false;
		waiting = false;
	}
	
	public void OnOK()
	{
		// The buttons are hidden before okPressed is set, because SetOKButtonHidden would
		// otherwise clear the flag again.
		SetOKButtonHidden(true, true);
		okPressed = true;
	}
	
	public void OnCancel()
	{
		okPressed = true;
	}
	
	public void Display(string newText)
	{		
		text.Text = newText;
		SetOKButtonHidden(true, true);
	}
	
	public IEnumerator DisplayAndWaitForOK(string newText)
	{
		Display(newText);
		SetOKButtonHidden(false, true);
		yield return StartCoroutine(WaitForOK());
	}
	
	public IEnumerator DisplayAndWait(string newText, float time)
	{
		Display(newText);
		SetOKButtonHidden(false, true);
		// This is not yielded on, so WaitForOK and the timer run side by side and whichever comes
		// first clears waiting; with time 3, the popup goes after 3 seconds unless OK is pressed
		// sooner.
		StartCoroutine(WaitForOK());
		yield return null;
		StartCoroutine(WaitForTime(time));
		yield return null;
		while(waiting)
			yield return null;
		if (gameObject != null)
			Destroy(gameObject);
		yield return null;
	}
	
	public IEnumerator DisplayAndWaitAndFade(string newText, float time)
	{
		Display(newText);
		SetOKButtonHidden(false, false);
		waiting = true;
		// No WaitForOK runs here, so only the timer ends the wait.
		StartCoroutine(WaitForTime(time));
		yield return null;
		while(waiting)
			yield return null;
		if (gameObject != null)
			Destroy(gameObject);
		yield return null;
	}
	
	private IEnumerator WaitForTime(float time)
	{
		yield return new WaitForSeconds(time);
		waiting = false;
	}
	
	public IEnumerator DisplayAndDestroyOnOK(string newText)
	{
		yield return StartCoroutine(DisplayAndWaitForOK(newText));
		Destroy(gameObject);
	}
	
	public IEnumerator DisplayAndWaitForCancel(string newText)
	{
		Display(newText);
		SetOKButtonHidden(true, false);
		yield return StartCoroutine(WaitForOK());
	}
	
	public IEnumerator DisplayAndDestroyOnCancel(string newText)
	{
		yield return StartCoroutine(DisplayAndWaitForCancel(newText));
		Destroy(gameObject);
	}
	
	private IEnumerator WaitForOK()
	{
		waiting = true;
		while(!okPressed && waiting)
			yield return false;
		waiting = false;
	}
}
