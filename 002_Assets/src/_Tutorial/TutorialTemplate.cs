/*
 * Holds the fixed settings of a tutorial (name, start trigger, scenario, priority and flags).
 * CreateTutorial binds the template to a game model as a TutorialItem. The item keeps its
 * completion state in the model's user settings under the key "tc." plus the tutorial name; for
 * example, "secondBattleNextButton" is stored as "tc.secondBattleNextButton".
 */
using JetBrains.Annotations;
using Tutorial.Base;
using Tutorial.Base.Conditions;
using Model;

namespace Tutorial
{
	/// <summary>
	/// True data of all tutorial data is keept in shared model. this class expose shared data only;
	/// </summary>
	public class TutorialTemplate : ITutorialTemplate<IGameModel>
	{
		public TutorialTemplate(string name, IGameEventTriger whenStart, ScenarioBuilder scenarioBuilder, int priority = 0, bool substituteTutorialsWithLowerPriority = false, bool allowRecurring = false)
		{
			this.name = name;
			this.whenStart = whenStart;
			this.scenarioBuilder = scenarioBuilder;
			this.allowRecurring = allowRecurring;
			this.priority = priority;
			this.substituteTutorialsWithLowerPriority = substituteTutorialsWithLowerPriority;
			// Every template starts as skippable from the debug menu and as a journey-stage
			// tutorial; both stay settable afterwards.
			this.skippableFromDebugMenu = true;
			this.isJourneyStageTutorial = true;
		}

		#region ITutorialTemplate

		public string name { get; private set; }
		public IGameEventTriger whenStart { get; private set; }
		public ScenarioBuilder scenarioBuilder { get; private set; }
		public bool substituteTutorialsWithLowerPriority { get; private set; }
		public int priority { get; private set; }
		public bool allowRecurring { get; private set; }
		public ITutorialCondition additionalCondition { get; set; }

		public ITutorial CreateTutorial(IGameModel controller)
		{
			return new TutorialItem(this, controller);
		}

		public bool isJourneyStageTutorial { get; set; }
		public bool skippableFromDebugMenu { get; set; }
		public bool urgentStart { get; set; }

		#endregion

		private class TutorialItem : ITutorial
		{
			private const string COMPLETED_MARK = "1";
			private const string NOT_COMPLETED_MARK = "0";

			public TutorialItem(TutorialTemplate template, IGameModel model)
			{
				_template = template;
				_model = model;
				tutorialName = template.name;
				substituteTutorialsWithLowerPriority = template.substituteTutorialsWithLowerPriority;
				priority = template.priority;
				allowRecurring = template.allowRecurring;
				// The item copies the template flags when it is created, so setting urgentStart or
				// additionalCondition later affects only items created afterwards. A null
				// condition becomes one that always holds.
				additionalStartCondition = template.additionalCondition ?? new TutorialConditionAlwaysTrue();
				urgentStart = template.urgentStart;
				skippableFromDebugMenu = template.skippableFromDebugMenu;
				isJourneyStageTutorial = template.isJourneyStageTutorial;
			}

			public override string ToString()
			{
				return tutorialName;
			}

			#region ITutorial

			public string tutorialName { get; private set; }
			/// <summary>
			/// Any stored value other than "1", including no value at all, counts as not completed;
			/// MarkAsNotPlayed writes "0".
			/// </summary>
			public bool isNotCompleted { get { return _model.userSettings.GetValue(tutorCompletedSettingsKey) != COMPLETED_MARK; } }
			public bool substituteTutorialsWithLowerPriority { get; private set; }
			public bool allowRecurring { get; private set; }
			public bool urgentStart { get; private set; }
			public bool skippableFromDebugMenu { get; private set; }
			public bool isJourneyStageTutorial { get; private set; }
			public int priority { get; private set; }

			private string tutorCompletedSettingsKey
			{
				get
				{
					return "tc." + tutorialName;
				}
			}

			public void MarkAsPlayed()
			{
				_model.userSettings.SetValue(tutorCompletedSettingsKey, COMPLETED_MARK);
			}
			public void MarkAsNotPlayed()
			{
				_model.userSettings.SetValue(tutorCompletedSettingsKey, NOT_COMPLETED_MARK);
			}

			public IGameEventTriger whenStart { get { return _template.whenStart; } }
			public ITutorialCondition additionalStartCondition { get; private set; }
			public ScenarioBuilder scenarioBuilder { get { return _template.scenarioBuilder; } }

			#endregion

			private readonly IGameModel _model;
			private readonly TutorialTemplate _template;
		}
	}
}
