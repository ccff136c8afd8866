/*
 * Holds a list of UIAction components and builds from them an AnimationsPlayedOneByOne for a
 * requested action type. BuildCardAnimation adds the optional callback first, then the animation
 * of every registered UIAction whose Type matches, in array order. An Undefined type, or a type
 * with no match, yields only the callback; the no-match case also logs a warning.
 * PlayCardAnimation wraps that result in another sequence, appends onComplete and hands it to an
 * AnimationPlayer, adding that component to this GameObject if it is absent.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using NorleTia;
using JetBrains.Annotations;
using M3.Animations;
using M3.Components;
using UI.UIActions;
using UnityEngine;
using UnityEngine.Serialization;

namespace UI.UIActions
{
    [Obsolete("Consider using CardSpellEffectsController")]
    public class CompositionOfUIActions : MonoBehaviour
    {
        [FormerlySerializedAs("animations")]
        public UIAction[] Animations;

        private static string FullName(Transform root)
        {
            // Builds a dotted path from the hierarchy root down, e.g. Canvas.Card.Effects; it is
            // used only in the warning message.
            return root.parent == null ? root.gameObject.name : FullName(root.parent) + '.' + root.gameObject.name;
        }

        public IAnimation BuildCardAnimation(UIActionType actionType, Action onBeforeAnimation = null, bool waitForEndOfAnim = true)
        {
            var result = new AnimationsPlayedOneByOne();
            if (onBeforeAnimation != null)
            {
                result.AppendAction(onBeforeAnimation);
            }

            if (actionType == UIActionType.Undefined)
            {
                return result;
            }

            if (Animations.All(x => x.Type != actionType))
            {
                Log.Warning("Action not registered: {0} on {1}", actionType, FullName(transform));

                return result;
            }

            Animations.Where(x => x.Type == actionType).ForEach(x =>
            {
                result.AddAnimation(x.BuildAnimation(waitForEndOfAnim));
            });

            return result;
        }

        public void PlayCardAnimation(UIActionType actionType, Action onComplete = null)
        {
            var player = this.GetOrAddComponent<AnimationPlayer>();
            var sequence = new AnimationsPlayedOneByOne();
            sequence.AddAnimation(BuildCardAnimation(actionType));
            if (onComplete != null)
            {
                sequence.AppendAction(onComplete);
            }
            player.AddAnimation(sequence);
        }
    }
}
