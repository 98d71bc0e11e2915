/*
 * Slides the attached RectTransform's anchored position along one axis to one of four configured
 * stops over AnimationTime with linear easing, then runs an optional callback. The vertical flag
 * picks Y or X for every move, and rt is cached in Awake, so the move methods rely on Awake having
 * run.
 */
using System;
using DG.Tweening;
using UnityEngine;

//used to fly in/out towards screen borders
public class SlideAnimation : MonoBehaviour {

	/// <summary>
	/// Anchored coordinates on the axis chosen by vertical; their order on screen comes from the
	/// inspector and is not checked here.
	/// </summary>
	public float HiddenPosition;
	public float AlmostHiddenPosition;
	public float SemiHiddenPosition;
	public float VisiblePosition;

	/// <summary>
	/// Seconds per move, shared by all four methods.
	/// </summary>
	public float AnimationTime = 0.2f;

	[Header("Vertical/Horizontal Direction")]
	public bool vertical = true;

	private RectTransform rt;

	// Use this for initialization
	void Awake()
	{
		rt = GetComponent<RectTransform>();
	}

	/// <summary>
	/// Go to hidden position.
	/// </summary>
	public void Hidden(Action a = null)
	{
		if (vertical)
		{
			rt.DOAnchorPosY(HiddenPosition, AnimationTime).SetEase(Ease.Linear)
				.OnComplete(() =>
				{
					// The callback runs only after the tween completes, so callers can chain work
					// that must wait until the element has arrived.
					if (a != null)
						a();
				});
		}
		else
		{
			rt.DOAnchorPosX(HiddenPosition, AnimationTime).SetEase(Ease.Linear).OnComplete(() =>
			{
				if (a != null)
					a();
			});
		}
	}

	/// <summary>
	/// Go to almost hidden position
	/// </summary>
	public void AlmostHidden(Action a = null)
	{
		if (vertical)
		{
			rt.DOAnchorPosY(AlmostHiddenPosition, AnimationTime).SetEase(Ease.Linear)
				.OnComplete(() =>
				{
					if (a != null)
						a();
				});
		}
		else
		{
			rt.DOAnchorPosX(AlmostHiddenPosition, AnimationTime).SetEase(Ease.Linear)
				.OnComplete(() =>
				{
					if (a != null)
						a();
				});
		}
	}

	/// <summary>
	/// Goes to semi hidden position.
	/// </summary>
	public void SemiHidden(Action a = null)
	{
		if (vertical)
		{
			rt.DOAnchorPosY(SemiHiddenPosition, AnimationTime).SetEase(Ease.Linear)
				.OnComplete(() =>
				{
					if (a != null)
						a();
				});
		}
		else
		{
			rt.DOAnchorPosX(SemiHiddenPosition, AnimationTime).SetEase(Ease.Linear)
				.OnComplete(() =>
				{
					if (a != null)
						a();
				});
		}
	}

	/// <summary>
	/// Goes to visible position on screen.
	/// </summary>
	public void Visible(Action a = null)
	{
		if (vertical)
		{
			rt.DOAnchorPosY(VisiblePosition, AnimationTime).SetEase(Ease.Linear)
				.OnComplete(() =>
				{
					if (a != null)
						a();
				});
		}
		else
		{
			rt.DOAnchorPosX(VisiblePosition, AnimationTime).SetEase(Ease.Linear)
				.OnComplete(() =>
				{
					if (a != null)
						a();
				});
		}
	}
}
