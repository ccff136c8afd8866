/*
 * Content view filled from data; BaseContentData is an empty base.
 */
using UnityEngine;

namespace Scroll.Content {
	public abstract class BaseContent : MonoBehaviour {
		public abstract void SetData(BaseContentData data);
	}

	public class BaseContentData {
	}
}
