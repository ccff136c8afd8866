/*
 * Unity view that carries out tutorial visuals. It turns the click blocker and blackout on and
 * off, and creates named arrows and hints from prefabs. It also highlights TutorialObjects. Arrows
 * and hints live in dictionaries keyed by name, so a name must be allocated before use and freed
 * before it is allocated again. Adding an existing name throws, and an unknown name throws on
 * lookup. After Shutdown, activate and show calls are ignored while hide, deactivate and free
 * calls still run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Tutorial.Base;
using UnityEngine;
using Log = NorleTia.Log;

namespace Tutorial
{
	public class TutorialView : MonoBehaviour, ITutorialView
	{
		[SerializeField] protected Animator _animator;
		[SerializeField] protected TutorialArrowView _arrowPrefab;
		[SerializeField] protected Transform _arrowsRoot;
		[SerializeField] protected GameObject _clickBlocker;
		[SerializeField] protected TutorialBlackout _blackout;
		[SerializeField] protected Transform _highlightRoot;
		[SerializeField] protected TutorialHintView _hintPrefab;
		[SerializeField] protected TutorialHintView[] _hintTemplates;
		[SerializeField] protected Transform _hintsRoot;

		private readonly Dictionary<string, TutorialArrowView> _arrows = new Dictionary<string, TutorialArrowView>();
		private readonly Dictionary<TutorialObject, IHighlightedObject> _highlightedObjects = new Dictionary<TutorialObject, IHighlightedObject>();
		private readonly Dictionary<string, TutorialHintView> _hints = new Dictionary<string, TutorialHintView>();
		/// <summary>
		/// Set only by Shutdown and never cleared; it blocks new visuals and makes isWorking report
		/// false.
		/// </summary>
		private bool _isShutdowned;

		public void ActivateClickBlocker()
		{
			if(_isShutdowned) return;
			_clickBlocker.SetActive(true);
		}

		public void DeactivateClickBlocker()
		{
			_clickBlocker.SetActive(false);
		}

		public void ActivateBlackout()
		{
			if(_isShutdowned) return;
			_blackout.ActivateBlackout();
		}
		public void DeactivateBlackout()
		{
			_blackout.DeactivateBlackout();
		}

		public void AllocateArrow(string arrowName, string arrowTemplate = null)
		{
			// The arrow is created inactive and named after its key; it appears only through
			// ShowArrow.
			var arrow = GameObjectUtils.AddChildSimple<TutorialArrowView>(_arrowsRoot, _arrowPrefab, true, true);
			arrow.gameObject.SetActive(false);
			arrow.name = arrowName;
			_arrows.Add(arrowName, arrow);
		}

		public void ShowArrow(string arrowName)
		{
			if(_isShutdowned) return;
			_arrows[arrowName].gameObject.SetActive(true);
		}

		public void SetArrowRotation(string arrowName, float angle)
		{
			var arrow = _arrows[arrowName];
			TransformUtils.SetRotation2D(arrow.transform, angle);
		}

		public void ShowArrow(string arrowName, Transform pointerPosition, float angle, float distanceFromCenter)
		{
			if(_isShutdowned) return;
			var arrow = _arrows[arrowName];
			var center = pointerPosition.position;
			// The offset from the pointer is (d·sin(angle), d·cos(angle)) with the angle in
			// radians. With distance 0 the offset is zero and the arrow sits exactly on the
			// pointer; with angle 0 and distance 50 it sits 50 units above.
			var normal = new Vector3(distanceFromCenter * Mathf.Sin(angle), distanceFromCenter * Mathf.Cos(angle));
			arrow.transform.position = center + normal;
			TransformUtils.SetRotation2D(arrow.transform, angle);
			arrow.gameObject.SetActive(true);
		}

		public void HideArrow(string arrowName)
		{
			_arrows[arrowName].gameObject.SetActive(false);
		}

		public void FreeArrow(string arrowName)
		{
			var arrow = _arrows[arrowName];
			_arrows.Remove(arrowName);
			Destroy(arrow.gameObject);
		}

		public void AllocateHint(string hintName, string hintTemplate = null)
		{
			var prefab = _hintPrefab;
			// A template name that matches none of _hintTemplates falls back to the default hint
			// prefab.
			if (!hintTemplate.IsNullOrEmpty())
			{
				prefab = _hintTemplates.FirstOrDefault(x => x.name == hintTemplate)??_hintPrefab;
			}
			var hint = GameObjectUtils.AddChildSimple<TutorialHintView>(_hintsRoot, prefab, true, true);
			hint.gameObject.SetActive(false);
			hint.name = hintName;
			_hints.Add(hintName, hint);
		}

		public void SetHintTextAndShow(string hintName, string hintText, IDictionary<string, object> parameters = null)
		{
			if(_isShutdowned) return;
			var fullText = Locale.currentLocale.GetText(hintText, parameters);
			_hints[hintName].SetupAndShow(fullText);
		}

		public void SetHintPosition(string hintName, Transform hintPosition)
		{
			_hints[hintName].transform.position = hintPosition.position;
		}

		public void ShowHint(string hintName)
		{
			if(_isShutdowned) return;
			_hints[hintName].gameObject.SetActive(true);
		}

		public void ShowHint(string hintName, Transform hintPosition)
		{
			if(_isShutdowned) return;
			_hints[hintName].transform.position = hintPosition.position;
			_hints[hintName].gameObject.SetActive(true);
		}

		public void HideHint(string hintName)
		{
			_hints[hintName].CloseHint();
		}

		public void FreeHint(string hintName)
		{
			var hint = _hints[hintName];
			_hints.Remove(hintName);
			Destroy(hint.gameObject);
		}

		public void SetAnimationTrigger(string triggerName)
		{
			_animator.SetTrigger(triggerName);
		}

		public void ResetAnimationTrigger(string triggerName)
		{
			_animator.ResetTrigger(triggerName);
		}

		public void StartHighlight([NotNull] TutorialObject objectToHighlight)
		{
			if (_isShutdowned) return;
			if (objectToHighlight == null) throw new ArgumentNullException("objectToHighlight");
			// Objects with a UIPanel are highlighted through the highlight root's layer; others
			// are highlighted through the highlight root transform.
			var highlightedObject = objectToHighlight.GetComponent<UIPanel>()!=null ? 
				(IHighlightedObject)new LayerBasedHighlightedObject(objectToHighlight.gameObject, _highlightRoot.gameObject.layer) :
				new HierarchyBasedHighlightedObject(objectToHighlight.gameObject, _highlightRoot);

			// Highlighting the same object twice without stopping it first throws, because the
			// object is the dictionary key.
			_highlightedObjects.Add(objectToHighlight, highlightedObject);
			TutorialLog.Write("[TV] StartHighlight {0}", objectToHighlight);
		}

		public void StopHighlight(TutorialObject objectToStopHighlight)
		{
			_highlightedObjects[objectToStopHighlight].Dispose();
			_highlightedObjects.Remove(objectToStopHighlight);
			TutorialLog.Write("[TV] StopHighlight {0}", objectToStopHighlight);
		}

		public void StopAllHighlights()
		{
			TutorialLog.Write("[TV] StopAllHighlights");
			foreach (var highlightedObject in _highlightedObjects.Values)
			{
				highlightedObject.Dispose();
			}
			_highlightedObjects.Clear();
		}

		public Transform GetArrowTransform(string arrowName)
		{
			return _arrows[arrowName].transform;
		}

		#region ITutorialView

		public MonoBehaviour behaviour { get { return this; } }

		/// <summary>
		/// Sets the flag before the cleanup so that no later show call brings visuals back, then
		/// removes every highlight, arrow and hint.
		/// </summary>
		public void Shutdown()
		{
			_isShutdowned = true;
			TutorialLog.Write("[TV] Shutdown");
			StopAllHighlights();
			DeactivateBlackout();
			DeactivateClickBlocker();
			_arrows.Values.ForEach(x => Destroy(x.gameObject));
			_arrows.Clear();
			_hints.Values.ForEach(x => Destroy(x.gameObject));
			_hints.Clear();
		}


		/// <summary>
		/// Reports true while anything is visible or allocated. The blackout still counts during
		/// its fade-out, since its widget stays active until it reaches transparent.
		/// </summary>
		public bool isWorking
		{
			get
			{
				if(_isShutdowned) return false;
				if (_clickBlocker.activeSelf) return true;
				if (_blackout.isActive) return true;
				if (_arrows.Count > 0) return true;
				if (_highlightedObjects.Count > 0) return true;
				if (_hints.Count > 0) return true;

				return false;
			}
		}

		#endregion
	}
}
