/*
 * Links NGUI sliders and a toggle to the date, time and time-advance settings of a SilverLining
 * sky object, and writes the sky's current date back to a label and the sliders on every
 * LateUpdate while the panel is active. The panel collapses into a button through three tweens:
 * the button scales, the menu moves and the menu scales. OpenMenu and CloseMenu run these in
 * opposite directions. Sliders can only be dragged once the open tween has finished.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

public class SilverLiningControl : MonoBehaviour {

	/// <summary>
	/// 86,400 seconds; the time slider's 0..1 range maps onto this.
	/// </summary>
	private const float secondsPerDay = 60f * 60f * 24f;

	/// <summary>
	/// Fastest real-time length of a simulated day, used when the rate slider is at 1.
	/// </summary>
	[SerializeField] private float minSecondsPerDay = 20;
	[SerializeField] private float maxSecondsPerDay = 60;
	[SerializeField] private SilverLining sl;
	[SerializeField] private UILabel dateLabel;
	[SerializeField] private string format;

	[SerializeField] private UIToggle timeAdvancementToggle;
	[SerializeField] private UISlider timeAdvancementRateSlider;
	[SerializeField] private UISlider dateSlider;
	[SerializeField] private UISlider timeSlider;

	private Vector3 WindSpeed;
	private CultureInfo ci;

	public void ChangeDateSlider(float value) {
		var yearStart = sl.year;
		// The slider's 0..1 range covers 0..365 days from 1 January of the current year. For
		// example, 0.25 gives 91 days, which is 2 April in a non-leap year. Only month and day are
		// copied back, so the days stop at 31 December of the year.
		var days = Mathf.Min(Mathf.RoundToInt(365f * value), new DateTime(yearStart, 12, 31).DayOfYear - 1);
		var newDate = new DateTime(yearStart, 1, 1).AddDays(days);
		sl.month = newDate.Month;
		sl.day = newDate.Day;
	}

	/// <summary>
	/// The slider value counts seconds past midnight of the current date, so 0.5 gives 43,200 s,
	/// which is 12:00:00. A value of 1 rolls over to the next midnight, and because only hour,
	/// minute and second are copied, it reads 00:00:00.
	/// </summary>
	public void ChangeTimeSlider(float value) {

		var newDate = new DateTime(sl.year, sl.month, sl.day).AddSeconds(value * secondsPerDay);

		sl.hour = newDate.Hour;
		sl.minutes = newDate.Minute;
		sl.seconds = newDate.Second;
	}

	/// <summary>
	/// Wind is zeroed while time runs on its own and restored from the value captured in Awake when
	/// the toggle is off.
	/// </summary>
	public void ChangeTimeAdvancementToggle(bool state) {
		sl.continuousTimeAdvance = state;
		if (state)
			sl.windVelocity = Vector3.zero;
		else
			sl.windVelocity = WindSpeed;
		sl.continuousTimeAdvanceRate = GetTimeAdvancementRate();
	}

	/// <summary>
	/// The passed value is ignored; the rate is read back from the slider itself.
	/// </summary>
	public void ChangeTimeAdvancementRate(float value) {
		sl.continuousTimeAdvanceRate = GetTimeAdvancementRate();
	}

	/// <summary>
	/// The slider is inverted, so 1 picks minSecondsPerDay. With the defaults, 1 gives 86400/20 =
	/// 4320 and 0 gives 86400/60 = 1440.
	/// </summary>
	private float GetTimeAdvancementRate() {
		var value = 1 - timeAdvancementRateSlider.value;
		var secondsInDay = minSecondsPerDay + value * (maxSecondsPerDay - minSecondsPerDay);
		return secondsPerDay / secondsInDay;
	}

	private void LateUpdate() {
		if (!timeControlContainer.activeInHierarchy)
			return;
		// DateTime needs whole seconds, so the sky's fractional seconds are floored.
		var date = new DateTime(sl.year, sl.month, sl.day, sl.hour, sl.minutes, Mathf.FloorToInt((float)sl.seconds));
		dateLabel.text = date.ToString(format, ci);

		// Mirrors ChangeDateSlider: 2 April is day 92, giving 91/365 ≈ 0.249, and RoundToInt(365 ×
		// 0.249) gives back 91.
		dateSlider.value = (date.DayOfYear - 1f) / 365;
		timeSlider.value = (float)date.TimeOfDay.TotalSeconds / secondsPerDay;
	}

	private void Awake() {
		// Captured once, before any toggle change can zero the sky's wind.
		WindSpeed = sl.windVelocity;
		ci = new CultureInfo("nl-NL");
	}

	#region MenuMovement and hide/show handling

	/// <summary>
	/// Offset from the screen centre to the open spot near the top right. For example, at 1920×1080
	/// with a side margin of 20 and a 300-wide container, x is 960 − 20 − 50 − 300 = 590.
	/// </summary>
	private Vector2 menuOpenPosition {
		get {
			var x = Screen.width / 2f - GUIScaling.Instance.CurrentScalingPreset.SideMarge - 50 - timeControlContainer.GetComponent<UIWidget>().width;
			var y = Screen.height / 2f - GUIScaling.Instance.CurrentScalingPreset.TopMarge - 50;
			return new Vector2(x, y);
		}
	}

	public void OpenMenu(bool animation = true) {
		buttonScaleTween.from = Vector3.one;
		buttonScaleTween.to = Vector3.zero;
		// Without animation, from is set equal to to, so ResetToBeginning snaps straight to the
		// end state. The same pattern applies to all three tweens.
		if (!animation) buttonScaleTween.from = buttonScaleTween.to;
		buttonScaleTween.ResetToBeginning();
		menuPosTween.from = timeControlButton.transform.localPosition;
		menuPosTween.to = menuOpenPosition;
		if (!animation) menuPosTween.from = menuPosTween.to;
		menuPosTween.ResetToBeginning();
		menuScaleTween.from = Vector3.zero;
		menuScaleTween.to = Vector3.one;
		if (!animation) menuScaleTween.from = menuScaleTween.to;
		menuScaleTween.ResetToBeginning();
		if (animation) {
			buttonScaleTween.PlayForward();
			menuPosTween.PlayForward();
			menuScaleTween.PlayForward();
		}
		// Runs even without animation, so the sliders stay off for one tween duration either way.
		StartCoroutine(EnableSliders());
	}

	private IEnumerator EnableSliders() {
		yield return new WaitForSeconds(menuScaleTween.duration);
		foreach (var slider in Sliders) {
			slider.enabled = true;
		}
	}

	public void CloseMenu(bool animation = true) {
		// Disabled before the close tweens start, so sliders cannot be dragged while the menu
		// shrinks; a pending EnableSliders from an open is stopped.
		StopAllCoroutines();
		foreach (var slider in Sliders) {
			slider.enabled = false;
		}
		buttonScaleTween.from = Vector3.zero;
		buttonScaleTween.to = Vector3.one;
		menuPosTween.from = timeControlContainer.transform.localPosition;
		menuPosTween.to = timeControlButton.transform.localPosition;
		menuScaleTween.from = Vector3.one;
		menuScaleTween.to = Vector3.zero;

		if (!animation) {
			menuScaleTween.from = menuScaleTween.to;
			menuPosTween.from = menuPosTween.to;
			buttonScaleTween.from = buttonScaleTween.to;
		}

		menuScaleTween.ResetToBeginning();
		buttonScaleTween.ResetToBeginning();
		menuPosTween.ResetToBeginning();

		if (animation) {
			buttonScaleTween.PlayForward();
			menuPosTween.PlayForward();
			menuScaleTween.PlayForward();
		}
	}

	/// <summary>
	/// Collapses instantly before deactivating, so the panel reappears closed after Enable.
	/// </summary>
	public void Disable() {
		CloseMenu(false);
		timeControlContainer.SetActive(false);
		timeControlButton.SetActive(false);
	}

	public void Enable() {
		timeControlContainer.SetActive(true);
		timeControlButton.SetActive(true);
		CloseMenu(false);
	}

	[SerializeField] private GameObject timeControlContainer;
	[SerializeField] private GameObject timeControlButton;
	private bool timeControlOpen = false;
	private TweenScale buttonScaleTween;
	private TweenScale menuScaleTween;
	private TweenPosition menuPosTween;
	private List<UISlider> Sliders;
	
	/// <summary>
	/// The tweens and sliders must be fetched before CloseMenu, which uses both. Enable then
	/// activates the objects and closes once more.
	/// </summary>
	private void Start() {
		menuPosTween = timeControlContainer.GetComponent<TweenPosition>();
		menuScaleTween = timeControlContainer.GetComponent<TweenScale>();
		buttonScaleTween = timeControlButton.GetComponent<TweenScale>();
		Sliders = new List<UISlider>(timeControlContainer.GetComponentsInChildren<UISlider>());
		CloseMenu(false);
		Enable();
	}

	#endregion

}
