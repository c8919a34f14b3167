/*
 * Moves Window between Button and a fixed open point by running three NGUI tweens together, one
 * each for position, width and height; the size tweens run between zero and the size recorded in
 * Awake. ToggleWindow picks the direction from whether Window is active. Update closes an open
 * window when a press starts outside it. AfterTween applies the last targetState to the window's
 * active flag; only the non-animated open calls it here, and on every other path the window stays
 * active until AfterTween runs.
 */
using UnityEngine;
using System.Collections;

//Script for showing a popup window that grows out of a button.
//Only works if button and window have same rotation.
public class PopupWindow : MonoBehaviour {

	[SerializeField]
	UIWidget Window;

	[SerializeField]
	public GameObject Button;

	[SerializeField] 
	TweenPosition windowPosTween;
	[SerializeField] 
	TweenWidth windowWidthTween;
	[SerializeField] 
	TweenHeight windowHeightTween;

	int normalHeight, normalWidth;

	bool targetState = false;
	
	
	
	public bool MenuOpen
	{
		get
		{
			return Window.gameObject.activeInHierarchy;
		}
	}


	void Awake () {
		// Captured before any tween runs, because closing shrinks the widget to zero.
		normalHeight = Window.height;
		normalWidth = Window.width;
	}
	
	// Update is called once per frame
	void Update () {
		//Chiudiamo al click ma solo se il click è fuori dal window?
		if (Lanneza.InputTracker.state == Lanneza.InputTracker.State.Start && MenuOpen)
		{
			var corners = Window.worldCorners;
			
			var min = UICamera.mainCamera.WorldToScreenPoint(corners[0]);
			// Only the bottom-left corner is projected; the width and height are taken from the
			// widget as they are.
			var r = new Rect(min.x, min.y, Window.width, Window.height);
			bool hovered = r.Contains(Lanneza.InputTracker.pos);
			if (!hovered)
			{
				ToggleWindow();
			}
		}
	}
	public void ToggleWindow()
	{

		if (!MenuOpen)
		{
			Window.gameObject.SetActive(true);
			StartCoroutine(OpenWindow(true));
		}
		else
		{
			CloseWindow(true);
		}
	}
	
	Vector2 menuOpenPosition
	{
		get
		{
			// A 400 by 300 window opens at (-200, 150).
			float x = -normalWidth /2f;
			float y = normalHeight /2f;
			return new Vector2(x,y);
		}
	}
	

	public IEnumerator OpenWindow(bool animation = true)
	{
		targetState = true;
		Window.gameObject.SetActive(targetState);
		// Three frames pass after activation before the tweens are configured.
		yield return null;
		yield return null;
		yield return null;

		//position tween
		windowPosTween.from = Button.transform.localPosition;
		windowPosTween.to = menuOpenPosition;
		// Without animation, from equals to, so ResetToBeginning puts the window in its final
		// state at once.
		if (!animation) windowPosTween.from = windowPosTween.to;
		windowPosTween.ResetToBeginning();

		windowWidthTween.from = 0;
		windowWidthTween.to = normalWidth;
		if (!animation) windowWidthTween.from = windowWidthTween.to;
		windowWidthTween.ResetToBeginning();

		windowHeightTween.from = 0;
		windowHeightTween.to = normalHeight;
		if (!animation) windowHeightTween.from = windowHeightTween.to;
		windowHeightTween.ResetToBeginning();
		if (animation)
		{

			windowPosTween.PlayForward();
			windowHeightTween.PlayForward();
			windowWidthTween.PlayForward();
		}
		else
		{
			// Without animation each from equals its to, so the reset has snapped to the open state.
			AfterTween();
		}
	}

	public void CloseWindow(bool animation = true)
	{
		//position tween
		targetState = false;
		// Position starts where the window is now, but width and height restart from the full
		// size.
		windowPosTween.from = Window.transform.localPosition;
		windowPosTween.to = Button.transform.localPosition;

		windowHeightTween.from = normalHeight;
		windowHeightTween.to = 0;

		windowWidthTween.from = normalWidth;
		windowWidthTween.to = 0;

		if (!animation)
		{
			windowHeightTween.from = windowHeightTween.to;
			windowWidthTween.from = windowWidthTween.to;
			windowPosTween.from = windowPosTween.to;
		}

		windowHeightTween.ResetToBeginning();
		windowWidthTween.ResetToBeginning();
		windowPosTween.ResetToBeginning();
		
		if (animation)
		{
			
			windowPosTween.PlayForward();
			windowWidthTween.PlayForward();
			windowHeightTween.PlayForward();
		}
		
	}
	
	public void AfterTween()
	{
		Window.gameObject.SetActive(targetState);
	}

		
}
