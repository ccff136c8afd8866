/*
 * Bundles the match-3 driver, the shared attack movement settings and the panel that hosts attack
 * animations, and passes them to card animations. The constructor rejects nulls, and the setters
 * are private, so all three properties stay non-null after construction.
 */
using System;
using JetBrains.Annotations;
using M3.Components;
using UnityEngine;

namespace UI.Battle.CardAnimations {
    public sealed class AdditionalAnimationInfo {

        public AdditionalAnimationInfo([NotNull] Match3Driver match3Driver, [NotNull] AttackMovementInfo attackMovementInfo, [NotNull] Transform attackAnimaionPanel) {
                if (match3Driver == null) throw new ArgumentNullException("match3Driver");
                if (attackMovementInfo == null) throw new ArgumentNullException("attackMovementInfo");
                if (attackAnimaionPanel == null) throw new ArgumentNullException("attackAnimaionPanel");

            Match3Driver = match3Driver;
            AttackMovementInfo = attackMovementInfo;
            AttackAnimationPanel = attackAnimaionPanel;
        }

        [NotNull] public Match3Driver Match3Driver { get; private set; }
        [NotNull] public Transform AttackAnimationPanel { get; private set; }
        [NotNull] public AttackMovementInfo AttackMovementInfo { get; private set; }
    }
}
