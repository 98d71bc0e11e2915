using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class ResultDialog : MonoBehaviour
{
	/// <summary>
	/// References in UI components
	/// </summary>
	public Text spinsCount;
	public Text bestScore;
	public Text coinsEarned;
	public Text totalCollect;
	public Text multiplierText;

	private int currentSpinsCount;
	private RectTransform t;

	public ParticleSystem particles;

	private bool clickLock; //block collect diamonds button
	
	void Awake()
	{
		t = GetComponent<RectTransform>();
		t.localPosition = new Vector3(0, 963, 0);
	}

	/// <summary>
	/// Shows the score.
	/// </summary>
	public void showResult(int spinsCount)
	{
		clickLock = false; //unlock button
		currentSpinsCount = spinsCount; //cache last round spins count
		this.spinsCount.text = "" + spinsCount;
		if (PlayerController.Player.Data.bestScore < spinsCount) //new spins count record
		{
			SoundController.i.playNewRecord();
			PlayerController.Player.Data.bestScore = spinsCount;
		}
		else
		{
			SoundController.i.playWin();
		}
		PlayerController.Player.Data.totalXp += spinsCount; //add to total experience
		bestScore.text = LanguageManager.Instance.GetTextValue("bestScore") + ": " + PlayerController.Player.Data.bestScore;
		coinsEarned.text = "" + spinsCount; //update record and diamonds earn text

		multiplierText.text = "X" + PlayerController.Player.getMultiplicatorCurrentValue();
		totalCollect.text = ((int)(spinsCount * PlayerController.Player.getMultiplicatorCurrentValue())) + "";
		t.DOLocalMoveY(0, 0.3f); //move result dialog to screen center
		GameController.i.menuSpinnersController.reloadAll(); //reload all spinners. Update for new player level spinner to visible
	}

	public void HideResult()
	{
		t.DOLocalMoveY(963, 0.2f).OnComplete(() =>
		{
			GameController.i.changeGameState(GameState.GAME); //return to game state
		});
	}

	/// <summary>
	/// Called on collect diamonds button clicked.
	/// </summary>
	public void OnCollectClicked()
	{
		if (clickLock) //check if button is locked
		{
			return;
		}
		clickLock = true;
		particles.Play(); //make some particles
		PlayerController.Player.Data.coins += (int)(currentSpinsCount * PlayerController.Player.getMultiplicatorCurrentValue()); //update total diamonds
		PlayerController.Save(); //save game
		GameController.i.reloadCoins(); //reload dimaonds lables
		GameController.i.upgradesController.reloadButtons();
		StartCoroutine(delayHideResult());
	}

	/// <summary>
	/// Delay hide dialog.
	/// </summary>
	private IEnumerator delayHideResult() //wait to hide result dialog
	{
		yield return new WaitForSeconds(0.85f);
		HideResult();
	}
}
