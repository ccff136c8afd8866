/*
 * Named markers that let tutorial code find scene objects by name. Each instance joins a static
 * set on Awake and leaves it on OnDestroy. Lookups first drop destroyed entries, then prefer
 * objects that are active in the hierarchy.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;


namespace Tutorial.Base
{
	public sealed class TutorialObject : MonoBehaviour
	{
		private static readonly HashSet<TutorialObject> TutorialObjects = new HashSet<TutorialObject>();
		[UsedImplicitly]
		[SerializeField]
		string _tutorialObjectName;

		[UsedImplicitly]
		void Awake()
		{
			TutorialObjects.Add(this);
		}

		[UsedImplicitly]
		public void OnDestroy()
		{
			TutorialObjects.Remove(this);
		}

		public static TutorialObject GetTutorialObject(string name)
		{
			// Unity's overloaded null check also matches objects that were destroyed but are still
			// held in the set.
			TutorialObjects.RemoveWhere(x => x == null);

			var candidate = TutorialObjects
				.Where(x => x.gameObject.activeInHierarchy)
				.FirstOrDefault(x => x._tutorialObjectName == name);

			if (candidate != null)
				return candidate;

			// The fallback can return an inactive object. With duplicate names, which one is
			// picked follows HashSet order, which is not defined.
			return TutorialObjects.FirstOrDefault(x => x._tutorialObjectName == name);
		}

		public void SetName(string newName)
		{
			_tutorialObjectName = newName;
		}

		public override string ToString()
		{
			return _tutorialObjectName;
		}

		[NotNull]
		public static IEnumerable<TutorialObject> GetTutorialObjects(string objectName)
		{
			TutorialObjects.RemoveWhere(x => x == null);
			return TutorialObjects.Where(x => x._tutorialObjectName == objectName);
		}
	}
}
