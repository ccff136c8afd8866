/*
 * Shows a localized hint at _where, or at this object when _where is unset, through the
 * prefab-creating HintView.ShowHint.
 */
using Audio;
using JetBrains.Annotations;
using UnityEngine;

namespace UI.Components
{
    public class ShowHint : MonoBehaviour
    {
        [SerializeField] [CanBeNull] protected string _localizationKey;
        [SerializeField] [CanBeNull] protected Transform _where;

        public void ShowHintView()
        {
            var where = _where;
            if (!where)
                where = transform;
            HintView.ShowHint(Locale.GetText(_localizationKey), where);
        }
    }
}
