/*
 * Drives a swipe-to-spin round in which each of up to five swipes sets the rigidbody's angular
 * velocity from the player's max speed. A coroutine samples RPM every quarter second to count
 * spins and fill the multiplier bar. When the spin stops, the coroutine records spin stats and
 * shows the result dialog. FixedUpdate scales angular drag by speed band and friction level and
 * refreshes the RPM label. It also ends the round by clearing slowSpinLock once speed falls to 2
 * deg/s or less. reloadSpinnerValues resets the bar, swipes and hint animation for a new round.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using SmartLocalization;

public class SpinnerController :SpinnerBasicController {

	public Text rpmText;
	public Text spinsText;
	public RectTransform spinsBar;
	private float maxBarSizeX;
	private float barSizeY;
	private bool barFull;
	public RectTransform spinsIndicator;
	public RectTransform multiplierBadge;
	public Text multiplierText;

	[Space]
	public RectTransform spinHandHint;
	public RectTransform swipeToSpinText;
	public RectTransform swipesCount;
	Text swipesCountText;

	public ResultDialog resultDialog;
	/// <summary>
	/// The setter also rewrites the swipe label, so it needs swipesCountText, which Awake assigns.
	/// </summary>
	public int SwipesCountInt{
		get{
			return swipesCountInt;
		}
		set{
			swipesCountInt=value;
			swipesCountText.text=swipesCountInt+"/5 "+SmartLocalization.LanguageManager.Instance.GetTextValue("swipes");
		}
	}
	Coroutine spinCounterCoroutine;
	float spinStart;
	float spinsCount;
	int swipesCountInt=5;


	protected override void Awake(){
		base.Awake();
		// The bar's designed width is kept as the full size, and setBarSize draws the bar as a
		// fraction of it.
		maxBarSizeX=spinsBar.sizeDelta.x;
		barSizeY=spinsBar.sizeDelta.y;
		swipesCount.localScale=Vector2.zero;
		swipesCountText=swipesCount.GetComponent<Text>();
	}


	public void reloadSpinnerValues(){
		barFull=false;
		spinsBar.sizeDelta=new Vector2(0f,barSizeY);
		multiplierText.text="X"+PlayerController.Player.getMultiplicatorCurrentValue();
		RPM=(int)PlayerController.Player.getMaxSpeedCurrent();
		SwipesCountInt=5;
		spinHandAnimationStart();
	}
	void setBarSize(float spins){
		int multValue = (int)PlayerController.Player.getMultiplicatorNextSpins();
		// With a threshold of 60 spins and 30 spins counted, value is 0.5 and the bar is drawn at
		// half width.
		float value = Mathf.Clamp01(spins / multValue);
		if (value == 1) {
			barFull = true;
			PlayerController.Player.Data.multiplicatorLevel++;
			multiplierText.text="X"+PlayerController.Player.getMultiplicatorCurrentValue();
			multiplierBadge.DOScale(1.4f, 0.3f).SetLoops(4, LoopType.Yoyo);
		}

		// Once the bar is full, the resize below is skipped, so the bar keeps its last width.
		if (barFull)
			return;
		spinsBar.sizeDelta = new Vector2(value * maxBarSizeX, barSizeY);
	}
	public override void OnSpinClicked(float directionParam=1f ,float speedCoef=1f){
		// With no swipes left, the swipe is ignored entirely.
		if (SwipesCountInt > 0) {
			SwipesCountInt--;
		}else
			return;

		// This keeps a swipe from slowing the spinner. With max speed 100, a coefficient of 0.5
		// and 80 RPM, speedCoef becomes 0.8.
		if (speedCoef * PlayerController.Player.getMaxSpeedCurrent() < CurrentRPM) {
			speedCoef=CurrentRPM/PlayerController.Player.getMaxSpeedCurrent();
		}


		SoundController.i.playSpinningSound();
		slowSpinLock = true;
		
		// RPM times 6 converts to degrees per second, the unit angularVelocity uses.
		spinnerRB.angularVelocity =(speedCoef*PlayerController.Player.getMaxSpeedCurrent()*6)* directionParam ;

		GameController.i.changeGameState(GameState.SPINNING);

		spinStart = Time.fixedTime;
		// Only one counter runs per round, so extra swipes during a spin only add speed.
		if(spinCounterCoroutine==null){
			spinCounterCoroutine=StartCoroutine(spinCounter());
		}
	}

	public override void FixedUpdate(){
		// Nothing runs until the first swipe has started the counter.
		if(spinCounterCoroutine==null)return;
		SoundController.i.setPitchFromRPM(CurrentRPM);

		if (!spinnerRB.IsAwake()) return;
		
		setCurrentDragValue ();

		if (Time.frameCount % 3 == 0) {
			rpmText.text= CurrentRPM+"/min";
		}
		if (PlayerController.Player.Data.reachedMaxSpeed < CurrentRPM) {
			PlayerController.Player.Data.reachedMaxSpeed=CurrentRPM;
		}
		
		// Below 2 deg/s the spin is stopped. Clearing slowSpinLock ends the spinCounter loop, which
		// clears the handle when it finishes so the next swipe starts a new counter.
		if(Mathf.Abs(spinnerRB.angularVelocity)<=2f && spinnerRB.IsAwake()){
			spinnerRB.angularVelocity=0f;
			slowSpinLock=false;
		}
	}
	/// <summary>
	/// Each entry pairs an RPM threshold (x) with a drag (y). The loop keeps the last index whose
	/// threshold, in deg/s, is above the current speed. In the last two bands, that entry's drag is
	/// used directly. Otherwise the next entry's drag is scaled by its threshold over the current
	/// speed: x 100 (600 deg/s), y 0.2 and 300 deg/s give 0.4.
	/// </summary>
	void setCurrentDragValue(){
		int currentDragValueIndex = 0;
		for (int i = 0; i < angularDragValues.Count; i++) {
			if (Mathf.Abs(spinnerRB.angularVelocity)<angularDragValues[i].x*6) {

				currentDragValueIndex=i;
			}
		}
		if (currentDragValueIndex >= angularDragValues.Count - 2) {
			spinnerRB.angularDrag=angularDragValues [currentDragValueIndex].y;
		}else{
			spinnerRB.angularDrag=angularDragValues [currentDragValueIndex+1].y * (angularDragValues[currentDragValueIndex+1].x*6/Mathf.Abs(spinnerRB.angularVelocity));
		}
	
		// Each friction level cuts drag by 1.5%, so level 10 multiplies it by 0.85.
		spinnerRB.angularDrag *= 1f-PlayerController.Player.Data.frictionLevel*0.015f;
	}



	IEnumerator spinCounter(){
		spinsCount = 0;
		while (slowSpinLock) {
			// RPM / 240 is the revolutions in one 0.25 s tick, so 480 RPM adds 2 spins per tick.
			spinsCount+= (CurrentRPM/240f);
			setBarSize(spinsCount);
			spinsText.text ="SPINS: "+ (int)spinsCount;
			yield return new WaitForSeconds(0.25f);
		}
		spinCounterCoroutine=null;

		// After the spin stops, the round is closed and the count, truncated to int, updates the
		// best and total spins.
		GameController.i.changeGameState (GameState.SPINNING_FINISHED);
		spinnerIndicatorHide();

	
	
		if (PlayerController.Player.Data.roundSpins < (int)spinsCount) {
			PlayerController.Player.Data.roundSpins=(int)spinsCount;	
		}
		PlayerController.Player.Data.totalSpins += (int)spinsCount;
		spinsText.text = LanguageManager.Instance.GetTextValue("spins")+": "+(int)spinsCount;
		swipesCount.DOScale(0f,0.1f);
		resultDialog.showResult((int)spinsCount);

		Debug.Log("Spin finished. Total spins: "+PlayerController.Player.Data.totalSpins+" Round spins: "+spinsCount);
	}

	public void spinnerIndicatorShow(){
		// Show slides the indicator to y 450 and Hide slides it to y 715, each over 0.15 s.
		spinsIndicator.DOLocalMoveY (450f,0.15f);
	}
	public void spinnerIndicatorHide(){
		spinsIndicator.DOLocalMoveY (715f,0.15f);
	}	


	public void spinHandAnimationStart(){
		swipesCount.DOScale(0f,0.1f);
		spinHandHint.DOScale(1f,0.2f);
		swipeToSpinText.DOScale(1f,0.2f);
		// The hand moves to x 100 and back in an endless loop until spinHandAnimationStop kills
		// it.
		spinHandHint.DOLocalMoveX(100.0f, 1f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
	}
	public void spinHandAnimationStop(){
		swipesCount.DOScale(1f,0.1f);
		spinHandHint.DOKill();
		spinHandHint.DOScale(0f,0.2f);
		swipeToSpinText.DOScale(0f,0.2f);
		// Resetting the position gives the next hint loop the same starting point.
		spinHandHint.localPosition=new Vector3(-100f,-328f,0f);
	}	

}
