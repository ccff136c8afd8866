/*
 * Maps each battle action type to a constructor for the matching card animation, so a single
 * battle action becomes an ICardAnimation through one dictionary lookup. The table is built once
 * and shared. CreateCardAnimation reads action.action as the key and forwards board, action,
 * settings and batch unchanged to the chosen constructor. When a type has no entry, it logs two
 * errors and returns null instead of throwing. Supporting a new action type takes only one more
 * entry in the table.
 */
using System.Collections.Generic;
using NorleTia;
using Model;
using UI.Battle.CardAnimations.Anims;

namespace UI.Battle.CardAnimations
{
    public static class CardAnimationFactory
    {
        /// <summary>
        /// Signature shared by every table entry; each lambda passes its four arguments straight to
        /// a constructor in this order: board, action, settings, batch.
        /// </summary>
        private delegate ICardAnimation CreateCardAnimationDelegate(
            IBoardWithCards board, 
            IBattleSingleAction action, 
            AdditionalAnimationInfo settings, 
            BatchOfAnimations currentBatch);

        /// <summary>
        /// Built by the collection initializer through Dictionary.Add, so a duplicate key would
        /// throw during type initialization and make the whole class unusable. Some classes serve
        /// two keys: AmplifyAttack and WeakAttack both build AmplifyOrWeakAttack, and AmplifyHeal
        /// and WeakHeal both build AmplifyOrWeakHeal. Those classes receive the action itself, so
        /// they can see which of the two types they were built for.
        /// </summary>
        private static readonly Dictionary<BattleActionType, CreateCardAnimationDelegate> AnimationDelegates = new Dictionary<BattleActionType, CreateCardAnimationDelegate>
        {
            {BattleActionType.Attack, (b, a, s, p) => new Attack(b, a, s, p)},
            {BattleActionType.AttackHero, (b, a, s, p) => new AttackHero(b, a, s, p)},
            {BattleActionType.FatigueHero, (b, a, s, p) => new FatigueHero(b, a, s, p)},
            {BattleActionType.Heal, (b, a, s, p) => new Heal(b, a, s, p)},
            {BattleActionType.HealHero, (b, a, s, p) => new HealHero(b, a, s, p)},
            {BattleActionType.AmplifyAttack, (b, a, s, p) => new AmplifyOrWeakAttack(b, a, s, p)},
            {BattleActionType.AmplifyHealth, (b, a, s, p) => new AmplifyHealth(b, a, s, p)},
            {BattleActionType.WeakAttack, (b, a, s, p) => new AmplifyOrWeakAttack(b, a, s, p)},
            {BattleActionType.AmplifyHeal, (b, a, s, p) => new AmplifyOrWeakHeal(b, a, s, p)},
            {BattleActionType.WeakHeal, (b, a, s, p) => new AmplifyOrWeakHeal(b, a, s, p)},
            {BattleActionType.Stun, (b, a, s, p) => new Stun(b, a, s, p)},
            {BattleActionType.Poison, (b, a, s, p) => new Poison(b, a, s, p)},
            {BattleActionType.PoisonApply, (b, a, s, p) => new PoisonApply(b, a, s, p)},
            {BattleActionType.PoisonHero, (b, a, s, p) => new PoisonHero(b, a, s, p)}, 
            {BattleActionType.PoisonHeroApply, (b, a, s, p) => new PoisonHeroApply(b, a, s, p)}, 
            {BattleActionType.Shield, (b, a, s, p) => new Shield(b, a, s, p)}, 
            {BattleActionType.Hide, (b, a, s, p) => new Hide(b, a, s, p)},
            {BattleActionType.ManaAdd, (b, a, s, p) => new ManaAdd(b, a, s, p)},
            {BattleActionType.Veteran, (b, a, s, p) => new Veteran(b, a, s, p)},
            {BattleActionType.Match3MoreOthersIgnore, (b, a, s, p) => new Match3MoreOthersIgnore(b, a, s, p)},
            {BattleActionType.UnitsAttack, (b, a, s, p) => new UnitsAttack(b, a, s, p)},
            {BattleActionType.ShieldHoly, (b, a, s, p) => new ShieldHoly(b, a, s, p)},
            {BattleActionType.HealCell, (b, a, s, p) => new HealCell(b, a, s, p)},
            {BattleActionType.TransformUnit, (b, a, s, p) => new TransformUnit(b, a, s, p)},
            {BattleActionType.ColorsChange, (b, a, s, p) => new ColorsChange(b, a, s, p)},

            {BattleActionType.AttackPunch, (b, a, s, p) => new AttackPunch(b, a, s, p)},
            {BattleActionType.AttackMass, (b, a, s, p) => new AttackMass(b, a, s, p)},
            {BattleActionType.HealMass, (b, a, s, p) => new HealMass(b, a, s, p)},

            {BattleActionType.EffectRemoveUnit, (b, a, s, p) => new EffectRemoveUnit(b, a, s, p)},
            {BattleActionType.EffectRemoveHero, (b, a, s, p) => new EffectRemoveHero(b, a, s, p)},
            {BattleActionType.Destroy, (b, a, s, p) => new Destroy(b, a, s, p)},
            {BattleActionType.ManaDecrease, (b, a, s, p) => new ManaDecrease(b, a, s, p)},
            {BattleActionType.ActivateGroup, (b, a, s, p) => new ActivateGroup(b, a, s, p)},
            {BattleActionType.ArmorOnHero, (b, a, s, p) => new ArmorOnHero(b, a, s, p)},
            {BattleActionType.Hypnosis, (b, a, s, p) => new Hypnosis(b, a, s, p)},
            {BattleActionType.DisableHypnosis, (b, a, s, p) => new DisableHypnosis(b, a, s, p)},
        };

        public static ICardAnimation CreateCardAnimation(IBoardWithCards board, IBattleSingleAction action,
            AdditionalAnimationInfo settings, BatchOfAnimations currentBatch)
        {
            // TryGetValue avoids a KeyNotFoundException for unmapped types. Each successful call
            // creates a new animation instance, and no instance is ever reused.
            if (AnimationDelegates.TryGetValue(action.action, out var createDelegat))
                return createDelegat(board, action, settings, currentBatch);

            // The trace records the action's source object to help find the unmapped case. The
            // caller then gets null: no animation is created and no exception is thrown.
            Log.Trace("Unknown action: {0}", action.sourceObject);
            Log.Error("Unknown action");
            return null;
        }
    }
}
