/*
 * Plays a fly-out effect for a card. A copy of the source object is tweened from the source's
 * current position towards a point above or below it, and a separate effect object appears near
 * the end of the flight. Both temporary objects are destroyed when the tween completes. The source
 * object itself is never moved.
 */
using UnityEngine;
using DG.Tweening;

public class DeckEditionAnimationController : MonoBehaviour
{
    [SerializeField] private GameObject cardMoveOutFX;
    [SerializeField] private Transform flyOutTargetTransform;
    [SerializeField] private float flyOutDuration = 2f;

    public void AnimateOutFrom(GameObject srcGo, Transform parentTransform)
    {
        // The effect starts hidden and follows the same path as the card copy, becoming visible
        // only late in the tween.
        var fx = Instantiate(cardMoveOutFX, parentTransform);
        fx.SetActive(false);
        var card = Instantiate(srcGo, parentTransform);
        var widgets = card.GetComponentsInChildren<UIWidget>();
        foreach (var widget in widgets)
        {
            // Raising every NGUI widget in the copy to a very high depth draws the flying card
            // above the other widgets under the same parent.
            widget.depth  = 100000;
        }

        float t = 0;
        // The target keeps the source's x, captured at call time, and takes only y and z from the
        // fly-out target.
        var targetPos = new Vector3(srcGo.transform.position.x,
            flyOutTargetTransform.position.y,
            flyOutTargetTransform.position.z);
        // The tween drives t from 0 to 1 over flyOutDuration seconds. The lerp start is reread
        // from srcGo every step, so moving the source during the flight bends the path.
        DOTween.To(() => t, 
                x =>
                {
                    t = x;

                    // lerp
                    var pos = Vector3.Lerp(srcGo.transform.position, targetPos, t);

                    // set positions
                    fx.transform.position = pos;

                    // For example, with a duration of 2 seconds and linear timing, the effect
                    // appears roughly 1.6 seconds in.
                    if (t > 0.8f && fx.activeSelf == false)
                        fx.SetActive(true);

                    // The card copy follows the path while t is below 1.8. Otherwise it is
                    // destroyed once and the local is nulled, so the branch does not repeat.
                    if (t < 1.8f)
                        card.transform.position = pos;
                    else if (card != null)
                    {
                        Destroy(card);
                        card = null;
                    }
                },
                1f,
                flyOutDuration
            )
            .OnComplete(() =>
            {
                // This cleanup runs when the tween ends and removes both temporary objects.
                Destroy(card);
                Destroy(fx);
            });
    }
}
