/*
 * Spawns a floating text label under a given transform, tweens it to a fixed local position with
 * DOTween and destroys it when the tween completes. Its scale is set to the reciprocal of the
 * accumulated scale of the label's hierarchy, so the scales along that chain cancel out.
 */
using DG.Tweening;
using UI.Components;
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace UI.Helpers
{
    public class FlyingText : MonoBehaviour
    {
        public UILabel textLabel;
        public float duration = 2f;
        /// <summary>
        /// DOLocalMove uses this as the end point in local space, not as an offset from the spawn
        /// position.
        /// </summary>
        public Vector3 direction = new Vector3(0, 1f, 0);
        
        public static void StartEffect(Transform t, string value, Color textColor)
        {
            FlyingText ft = PrefabsCreator.CreatePrefab<FlyingText>(PrefabsCreator.Prefabs.FlyingText, t);
            ft.textLabel.text = value;
            ft.textLabel.color = textColor;
            // Example: label scale 1, parent 0.5 and next ancestor 1 give a product of 0.5, so the
            // FlyingText gets scale 2.
            ft.transform.localScale = InverseVector3(ScaleByHierarhy(ft.textLabel.transform));

            ft.transform.DOLocalMove(ft.direction, ft.duration).OnComplete(() =>
            {
                Destroy(ft.gameObject);
            });
        }

        /// <summary>
        /// Multiplies the local scales from t upward and stops before the root, whose own scale is
        /// not included.
        /// </summary>
        public static Vector3 ScaleByHierarhy(Transform t)
        {
            Vector3 result = new Vector3(1, 1, 1);
            while (t.parent != null)
            {
                Vector3 scale = t.localScale;
                result.x *= scale.x;
                result.y *= scale.y;
                result.z *= scale.z;
                t = t.parent;
            }
            return result;
        }

        public static Vector3 InverseVector3(Vector3 v)
        {
            return new Vector3(1f/v.x, 1f/v.y, 1f/v.z);
        }

        /// <summary>
        /// Disabling the object, for example by hiding a parent, destroys it as well, so the text
        /// is removed even if the tween never completes.
        /// </summary>
        private void OnDisable()
        {
            Destroy(gameObject);
        }
    }
}
