/*
 * Reports which timer ran out and for which user. When the field is absent, timerType falls back
 * to TimerState.Disabled, the default passed to GetEnum.
 */
using NorleTia;

namespace Model.Impl.BattleEventArgs
{
    public class TimeIsUpInfo : ITimeIsUpInfo
    {
        public TimeIsUpInfo(IObject obj)
        {
            timerType = obj.GetEnum("timerType", TimerState.Disabled);
            userId = obj.GetInt64("idUser");
        }

        public TimerState timerType
        {
            get;
            private set;
        }

        public long userId
        {
            get;
            private set;
        }
    }
}
