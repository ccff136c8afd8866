/*
 * Sends the player's battle commands to the server and exposes the stream of incoming battle
 * events. The constructor creates a BattleEvents parser from the catalog and subscribes it to the
 * communicator, and Dispose unsubscribes it again. Every command carries activeBattleInfo.gameId,
 * so the caller must set activeBattleInfo before sending. Only some of the methods check this and
 * throw InvalidOperationException; the rest read it directly. Match-3 move packets carry a running
 * order number, which StartTurnTimer resets to zero at the start of each turn.
 */
namespace Model.Impl
{
	using System;
	using System.Diagnostics;
	using Model;
	using NorleTia;

	using JetBrains.Annotations;
	using NorleTia.JSON;

	public class BattleContext : IBattleContext
	{

		[NotNull]
		private readonly BattleEvents _battleEvents;
		[NotNull]
		private readonly ICommunicator _communicator;

		/// <summary>
		/// Order number stamped on match-3 packets. Post-increment means the first move after a
		/// reset sends 0, the next sends 1, and so on.
		/// </summary>
		private int _movePacketsOrder = 0;

		public BattleContext([NotNull] ICommunicator communicator, [NotNull] ICatalog catalog)
		{
			if(communicator == null) 
			{
				throw new ArgumentNullException("communicator");
			}

			if(catalog == null)
			{
				throw new ArgumentNullException("catalog");
			}

			_communicator = communicator;
			_battleEvents = new BattleEvents(catalog);
			// From here until Dispose, incoming battle messages are routed into _battleEvents.
			_communicator.Subscribe(_battleEvents);
		}

		/// <summary>
		/// Set by the caller; every Send below reads its gameId.
		/// </summary>
		public IActiveBattleInfo activeBattleInfo { get; set; }

		public IBattleEvents events { get { return _battleEvents; } }

		public IBattleState state { get; set;}

		/// <summary>
		/// Предоставить финальную матрицу для кристалов
		/// </summary>
		public void Match3FinalMove([NotNull] M3.PointsPath move)
		{
			if(activeBattleInfo == null)
			{
				throw new InvalidOperationException("currentBattleSession");
			}

			if(move == null)
			{
				throw new ArgumentNullException("move");
			}
			// The path's current point is sent as indX/indY, and the whole path is sent as the
			// locations string.
			var firstCell = move.currentPoint;
			// Final moves and partial scans share one counter, so the server sees a single
			// sequence across both kinds, e.g. partial 0, partial 1, final 2.
			_communicator.Send ("battle.action.match3",
				new {
					battleId = activeBattleInfo.gameId,
					indX = firstCell.x,
					indY = firstCell.y,
					locationsString = move.ToRudlString(),
					order = _movePacketsOrder++
				});
		}

        /// <summary>
        /// Предоставить промежуточную матрицу для кристаллов (без учета срабатывания заклинаний/ это только скан доски)
        /// </summary>
        public void Match3PartialMove([NotNull] M3.PointsPath move)
        {
            if (activeBattleInfo == null)
            {
                throw new InvalidOperationException("currentBattleSession");
            }

            if (move == null)
            {
                throw new ArgumentNullException("move");
            }
            var firstCell = move.currentPoint;
            _communicator.Send("battle.action.match3Partial",
                new {
                    battleId = activeBattleInfo.gameId,
                    indX = firstCell.x,
                    indY = firstCell.y,
                    locationsString = move.ToRudlString(),
					order = _movePacketsOrder++
                });
        }

        /// <summary>
        /// Пользователь сдается
        /// </summary>
        public void UserGiveUp()
		{
			if(activeBattleInfo == null)
			{
				throw new InvalidOperationException("currentBattleSession");
			}

			_communicator.Send("battle.action.giveup",
				new {
					battleId = activeBattleInfo.gameId
				});
		}

		public void SpellChoose(int unitId, [NotNull] SpellInfo spellInfo)
		{
			if(activeBattleInfo == null)
			{
				throw new InvalidOperationException("currentBattleSession");
			}

			// unitId is sent under the key idUnitDictionary, and spellInfo is serialized through
			// GetData.
			_communicator.Send("battle.action.spellChoose",
				new {
					battleId = activeBattleInfo.gameId,
					idUnitDictionary = unitId,
					spellInfo = spellInfo.GetData()
				});
		}

		public void HeroAbilityChoose(int? targetId)
		{
			if(activeBattleInfo == null)
			{
				throw new InvalidOperationException("currentBattleSession");
			}

			// The target is sent twice: once as the top-level idTarget, which is null when there
			// is no target, and once inside spellInfo, which stays an empty object when targetId
			// is null.
			var spellParameters = new JsonObject();
			if(targetId != null)
			{
				spellParameters.SetInt64("idTarget", targetId.Value);
			}

			_communicator.Send("battle.action.spellHeroChoose",
				new {
					battleId = activeBattleInfo.gameId,
					idTarget = targetId,
					spellInfo = spellParameters
				});
		}

		/// <summary>
		/// Пользователь выбрал юнита на доске
		/// </summary>
		public void UnitChoose([NotNull] IUnit unit, M3.Point position)
		{
			if(unit == null)
			{
				throw new ArgumentNullException("unit");
			}

			if(activeBattleInfo == null)
			{
				throw new InvalidOperationException("currentBattleSession");
			}

			// Spell cards are refused here, so only units placed on the board reach this message.
			if(unit.prototypeUnit.type == UnitType.Spell)
			{
				throw new InvalidOperationException("Select Spell. Use SpellChoose instead.");
			}

			_communicator.Send("battle.action.unitChoose",
				new {
					battleId = activeBattleInfo.gameId,
					idUnit = unit.id,
					indX = position.x,
					indY = position.y,
				});
		}

		/// <summary>
		/// Builds one JSON object per move in array order and sends them all in one message; an
		/// empty array sends an empty list.
		/// </summary>
		public void UnitMove(UnitMoveResult[] moveInfo)
		{
			var moves = new IObject[moveInfo.Length];
			for(var i = 0; i < moveInfo.Length; ++i)
			{
				moves[i] = JsonObject.FromObject(
					new {
						idUnit = moveInfo[i].id,
						locationX = moveInfo[i].where.x,
						locationY = moveInfo[i].where.y
					});
			}

			_communicator.Send ("battle.action.unitMove",
				new {
					battleId = activeBattleInfo.gameId,
					boardLocations = moves
				});
		}

		/// <summary>
		/// Оповестить о завершении действий на поле.
		/// </summary>
		public void SkipAction()
		{
			_communicator.Send("battle.action.skipAction",
				new {
					battleId = activeBattleInfo.gameId
				});
		}

		public void QueryBattleState()
		{
			_communicator.Send("battle.action.start", 
				new {
					battleId = activeBattleInfo.gameId
				});
		}


		public void StartMatch3Timer()
		{
			_communicator.Send("battle.action.beginMatch3",
				new {
					battleId = activeBattleInfo.gameId
				});
		}

		public void StartTurnTimer(BattleAction current, BattleAction previous, Stopwatch timeInQueue, Stopwatch timeFromLastTimerAction)
		{
			// The reset comes before the send, so the first match-3 move of each turn carries
			// order 0.
			_movePacketsOrder = 0;
			_communicator.Send("battle.action.beginTurn",
				new {
					battleId = activeBattleInfo.gameId,
					placeCurrent = current.ToString(),
					placePrevious = previous.ToString(),
					timeInQueue = timeInQueue.Elapsed.TotalSeconds,
					timeFromLastTimerAction = timeFromLastTimerAction.Elapsed.TotalSeconds
				});
		}

		public void SendUserIsActive()
		{
			_communicator.Send("battle.action.iAmHere",
				new {
					battleId = activeBattleInfo.gameId
				});
		}

		/// <summary>
		/// Here the chunk is an array holding one object with the hand index, while
		/// SendUserCardMove sends its chunk as a single object.
		/// </summary>
		public void SendUserCardView(int indexInHand)
		{
			_communicator.Send("battle.action.userActivity",
				new {
					battleId = activeBattleInfo.gameId,
					type = "unitView",
					chunk = new IObject[]
					{
						JsonObject.FromObject(new {unitIndex  = indexInHand})
					}
				});
		}

		public void SendUserCardMove(int unitId, M3.Point cellPoint)
		{
			_communicator.Send("battle.action.userActivity",
				new {
					battleId = activeBattleInfo.gameId,
					type = "unitMove",
					chunk = new {
						idUnit = unitId,
						locationX = cellPoint.x,
						locationY = cellPoint.y
					}
				});
		}

		/// <summary>
		/// Only the event parser is unsubscribed; the communicator is not touched in any other way.
		/// </summary>
		public void Dispose()
		{
			_communicator.Unsubscribe(_battleEvents);
		}
	}
}
