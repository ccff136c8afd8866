/*
 * At Start, sets each listed transform's local rotation to the inverse of the local rotation of
 * childOfAlignRotationElem's parent, cancelling that parent's rotation.
 */
using UnityEngine;

namespace UI.Helpers
{
    public class AlignGroupToParentRoatation : MonoBehaviour
    {
        public Transform childOfAlignRotationElem;

        public Transform[] elemsForRotationAligning;

        private void Start()
        {
            foreach (Transform elem in elemsForRotationAligning)
            {
                elem.localRotation = Quaternion.Inverse(childOfAlignRotationElem.parent.localRotation);
            }
        }
    }
}
