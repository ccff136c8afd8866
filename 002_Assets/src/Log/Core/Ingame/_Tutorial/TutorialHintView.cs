/*
 * Shows a hint label with a scale-up tween from 0.1 to 1 and closes it with a scale-down tween
 * that deactivates the object when done.
 */
using DG.Tweening;
using UnityEngine;

namespace Tutorial
{
	public class TutorialHintView : MonoBehaviour
	{
		[SerializeField] protected UILabel _label;

		[SerializeField] protected float _closeAnimationTime = 0.2f;
		[SerializeField] protected float _openAnimationTime = 0.2f;

		[SerializeField] protected Ease _closeEase = Ease.OutCirc;
		[SerializeField] protected Ease _openEase = Ease.InCirc;

		public void SetupAndShow(string text)
		{
			_label.text = text;
			// Killing tweens first stops a pending close tween, so its OnComplete cannot
			// deactivate a hint that has just been reopened.
			transform.DOKill();
			transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
			transform.DOScale(1, _openAnimationTime).SetEase(_openEase);
			gameObject.SetActive(true);
		}

		public void CloseHint()
		{
			StopAllCoroutines();
			transform.DOScale(0.1f, _closeAnimationTime).SetEase(_closeEase).OnComplete(delegate
			{
				gameObject.SetActive(false);
			});
		}
	}
}
