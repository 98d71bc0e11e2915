using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpinnerBasicController : MonoBehaviour {
	/// <summary>
	/// Spinners rigidbody.
	/// </summary>
	public Rigidbody2D spinnerRB;

	/// <summary>
	/// Spinner as graphic element.
	/// </summary>
	[HideInInspector]
	public RectTransform t;

	/// <summary>
	/// The angular drag values.
	/// </summary>
	public List<Vector2> angularDragValues;

	public int RPM = 10;

	/// <summary>
	/// The slow spin lock. True if spinner on slow rotation.
	/// </summary>
	public bool slowSpinLock = false;

	public Image mainPart;
	public Image secondaryPart;
	public Image staticPart;


	/// <summary>
	/// Rigidbody reference, and get RectTransform.
	/// </summary>
	protected virtual void Awake()
	{
		t = spinnerRB.GetComponent<RectTransform>();
	}

	/// <summary>
	/// Called when need spin spinner.
	/// </summary>
	/// <param name="directionParam">Direction to rotate.</param>
	public virtual void OnSpinClicked(float directionParam = 1f, float speedCoef = 1f)
	{
	}

	/// <summary>
	/// Updates every tick.
	/// </summary>
	public virtual void FixedUpdate()
	{
		for (int i = 0; i <  angularDragValues.Count; i++)
		{
			if (Mathf.Abs(spinnerRB.angularVelocity) < angularDragValues[i].x * 6)
			{
				spinnerRB.angularDrag = angularDragValues[i].y;
			}
		}

		if (spinnerRB.angularVelocity == 0)
		{
			slowSpinLock = false;
		}
	}

	/// <summary>
	/// Refreshing spinner with paramers in PlayerSave
	/// </summary>
	public void reloadSpinner(bool colorOnly = false)
	{
		reloadSpinner (PlayerController.Player.Data.spinnerData, colorOnly);
	}

	/// <summary>
	/// Reloads the spinner.
	/// </summary>
	public void reloadSpinner(Spinner spinnerData, bool colorOnly = false, bool colorizeEpic = false)
	{
		if (spinnerData.isEpic) 
		{
			if (!colorOnly) 
			{
				Sprite[] sprites = GameController.i.menuSpinnersController.getEpicPartSprite (spinnerData.mainRotatingPart);
				mainPart.sprite = sprites [0];
				secondaryPart.enabled = false;
				staticPart.sprite = sprites [1];
			}
			if (colorizeEpic) 
			{
				mainPart.color = new Color (0.25f, 0.25f, 0.25f);
				secondaryPart.color = new Color (0.25f, 0.25f, 0.25f);
				staticPart.color = new Color (0.25f, 0.25f, 0.25f);
			} 
			else 
			{
				mainPart.color = new Color (1, 1, 1);
				secondaryPart.color = new Color (1, 1, 1);
				staticPart.color = new Color (1, 1, 1);
			}
			return;
		}

		if (!colorOnly)
		{
			mainPart.sprite = GameController.i.menuSpinnersController.getMainPartSprite(spinnerData.mainRotatingPart);
			secondaryPart.sprite = GameController.i.menuSpinnersController.getSecondaryPartSprite(spinnerData.secondaryRotatingPart);
			secondaryPart.enabled = true;
			staticPart.sprite = GameController.i.menuSpinnersController.getStaticPartSprite(spinnerData.staticPart);
		}
		mainPart.color = GameController.i.menuSpinnersController.getColor(spinnerData.mainPartColor);
		secondaryPart.color = GameController.i.menuSpinnersController.getColor(spinnerData.secondaryPartColor);
		staticPart.color = GameController.i.menuSpinnersController.getColor(spinnerData.staticPartColor
		);
	}


	/// <summary>
	/// Gets the current R.P.M.
	/// </summary>
	public int CurrentRPM
	{
		get
		{
			return Mathf.Abs((int)(spinnerRB.angularVelocity / 6));
		}
	}
}
