/*
 * Parses a batch of battle actions for one player. It reads the player id from "idUser" and wraps
 * each entry of "actions" as a BattleSingleAction, keeping their order.
 */
namespace Model.Impl.BattleEventArgs
{
    using System;

    using NorleTia;
    using JetBrains.Annotations;

    public class BattleActions : IBattleActions
    {
        public BattleActions([NotNull] IObject obj)
        {
            if(obj == null)
            {
                throw new ArgumentNullException("obj");
            }

            var actionsArray = obj.GetArray("actions");
            playerId = obj.GetInt64("idUser");
            actions = actionsArray.ParseAsArray(x => (IBattleSingleAction)new BattleSingleAction(x));
        }

        public long playerId { get; private set; }

        public IBattleSingleAction[] actions { get; private set; }
    }
}
