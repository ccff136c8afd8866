/*
 * Shows one battle side's hero panel: health, mana, hero icon, effects, a row of face-down card
 * backs that follows the deck count, and hero-ability progress. Set must be called with each new
 * player state. It creates the card backs on first use, refreshes the widgets and stores the
 * player, which the progress display and hints read later. Mana of 10 or more counts as full, and
 * only then does nextFatigue report the stored fatigue. The full-mana hint shown on skip is
 * remembered in PlayerPrefs, so it appears only once on a device.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using Model;
using UI.Battle.UnitCard;
using UI.Components;
using UI.Helpers;
using UnityEngine;
using Utils.Ngui;

namespace UI.Battle
{
  public class Player : MonoBehaviour
  {
    public Transform ballsPlace;
    
    public GameObject cardEmpty;
    public BattleUnitCardBack unitCardBackPrefab;
    public WidgetGroup[] cards;
    public UnitHealthValue healthValue;
    public Transform iconPlace;
    public Transform infoHintTransform;
    public MultiLabelText manaValue;
    public UIProgressBar abilityProgressBar;
    public UILabel abilityProgressValue;

    public PlayerManaEffect ManaEffect;

    public Transform fullManaHintTransform;
    
    public GameObject fullManaEffect;
    
    /// <summary>
    /// Starts at -1 until the first SetManaValue. GetMana returns this last shown value.
    /// </summary>
    private int _oldMana = -1;
    
    /// <summary>
    /// Set only inside Set, from the player's mana. It gates nextFatigue and both full-mana hints.
    /// </summary>
    private bool _foolMana;
    
    private int _nexFatigue;
    
    string HINT_FULL_MANA_KEY_NAME = "full_mana_hint_shown";

    /// <summary>
    /// Reads 0 unless mana is full. Both hint methods treat 0 as nothing to warn about.
    /// </summary>
    public int nextFatigue
    {
      get
      {
        return _foolMana ? _nexFatigue : 0;
      }
      set
      {
        _nexFatigue = value;
      }
    }

    [SerializeField]
    protected UnitCardEffectsController _effects;
    
    private ColorDemandsView _price;
    private List<BattleUnitCardBack> _backs;

    public IPlayer player { get; private set; }

    public void Set(IPlayer playerInfo, UnitFactory factory, IGameModel model)
    {
      if (_backs == null)
      {
        InstantiateCardBacks();
      }
      SetCardsData(playerInfo);

      healthValue.Setup(playerInfo.hero.health);
      SetManaValue(playerInfo.mana);
      SetupHeroIconByHeroFaction(playerInfo.hero, factory, model);
      
      _effects.UpdateEffects(playerInfo.hero.effects);
      
      // Must be assigned before UpdateHeroAbilityProgress below, which returns early while player
      // is null.
      player = playerInfo;
      
      nextFatigue = playerInfo.hero.fatigueNext;
      UpdateHeroAbilityProgress(0);

      // Computed from the player passed to Set. Later SetManaValue calls do not change it.
      _foolMana = player.mana >= 10;
      if (fullManaEffect != null)
      {
        fullManaEffect.SetActive(_foolMana);
      }
    }
    
    private int _heroAbilityProgressIncrement;

    private void UpdateHeroAbilityProgress(int newIncrement)
    {
      // The increment is stored even when the widgets are missing or no player is set yet.
      _heroAbilityProgressIncrement = newIncrement;
      if (abilityProgressBar == null || abilityProgressValue == null)
      {
        return;
      }
      if (player == null)
      {
        return;
      }
      int spellProgressWithIncrement = _heroAbilityProgressIncrement + player.hero.heroAbility.spellProgress;
      // Example: progress 7 plus increment 5 with price 10 gives 12, clamped to 10. The label
      // shows "10 / 10" and the bar shows 1.0.
      spellProgressWithIncrement = Mathf.Min(spellProgressWithIncrement, player.hero.heroAbility.spellPrice);
      abilityProgressValue.text = spellProgressWithIncrement + " / " + player.hero.heroAbility.spellPrice;
      abilityProgressBar.value = (float)spellProgressWithIncrement / player.hero.heroAbility.spellPrice;
    }

    public void ShowBalls([NotNull] ICollection<UnitColorDemand> colorDemands)
    {
      if (ballsPlace == null)
      {
        return;
      }
      if (_price == null)
      {
        // The price view is created once under ballsPlace and reused on later calls.
        _price = PrefabsCreator.CreatePrefab<ColorDemandsView>(PrefabsCreator.Prefabs.ItemCardPrice, ballsPlace);
      }
      _price.Setup(colorDemands, 0);
    }

    /// <summary>
    /// Returns true only on the call that actually shows the hint. That needs full mana, non-zero
    /// fatigue and the PlayerPrefs flag not yet set.
    /// </summary>
    public bool TrueIfFullManaOnSkipHintShown()
    {
      if (!_foolMana)
      {
        return false;
      }
      if (nextFatigue == 0)
      {
        return false;
      }
			
      if (PlayerPrefs.GetInt(HINT_FULL_MANA_KEY_NAME, 0) == 1)
      {
        return false;
      }
			
      OnManaTap(); //show hint on skip and normal state in any places
      // Once stored, this flag makes every later call return false.
      PlayerPrefs.SetInt(HINT_FULL_MANA_KEY_NAME, 1);
			
      return true;
    }

    [UsedImplicitly]
    public void OnManaTap()
    {
      if (!_foolMana)
      {
        return;
      }
			
      if (nextFatigue == 0)
      {
        return;
      }
			
      // Falls back to this object's own transform when no dedicated hint anchor is assigned.
      Transform targetForHint = fullManaHintTransform == null ? transform : fullManaHintTransform;

      var stringTpl = new StringTemplate(Locale.GetText("ET_WARNING_FULLMANA"));
      // The template receives the negated fatigue, so a nextFatigue of 3 passes value -3.
      HintView.ShowHint(stringTpl.ToString(new { value = 0 - nextFatigue }), targetForHint, 3, Audio.EAudioEventTag.HintShow);
    }

    [UsedImplicitly]
    public void OnTap()
    {
    }

    [UsedImplicitly]
    public void ShowCardsHint()
    {
      if (player == null)
      {
        return;
      }

      var stringTpl = (StringTemplate)Locale.GetText("ET_DECK_CONTAINS");
      HintView.ShowHint(stringTpl.ToString(new { value = player.unitsCount }), infoHintTransform, 0, Audio.EAudioEventTag.HintShow);
    }
    
    [NotNull]
    public UnitCardEffectsController GetEffectsController()
    {
      if (_effects == null)
      {
        throw new System.InvalidOperationException("Player not initialized with effects.");
      }
      return _effects;
    }

    private void SetupHeroIconByHeroFaction(IPlayerHero hero, UnitFactory factory, IGameModel model)
    {
      // If no catalog faction matches the hero's faction id, no icon is created and any existing
      // icon is left as is.
      Model.IFaction faction = System.Linq.Enumerable.FirstOrDefault(model.catalog.factions, x => x.id == hero.idFaction);
      if (faction == null)
      {
        return;
      }
      factory.CreateImage(iconPlace, faction.code);
    }

    public void SetManaValue(int newMana)
    {
      manaValue.text = newMana.ToString();

      // The glow plays only when a positive previous value changes. The first call after -1 never
      // plays it, and neither does a change away from 0.
      if (_oldMana > 0 && _oldMana != newMana && ManaEffect != null)
      {
        ManaEffect.StartEffect();
      }

      _oldMana = newMana;
    }

    public int GetMana()
    {
      return _oldMana;
    }
    
    private void InstantiateCardBacks()
    {
      _backs = new List<BattleUnitCardBack>();

      for (int i = 0; i < cards.Length; i++)
      {
        // Each card slot gets one back. groupDepth spaces the slots 10 apart, so slot 2 gets depth
        // 20.
        var back = cards[i].transform.AddChildSimple(unitCardBackPrefab);
        back.SetSelected(false);
        cards[i].groupDepth = i * 10;
        cards[i].UpdateWidgets(false);
        _backs.Add(back);
      }
    }
    
    private void SetCardsData(IPlayer playerInfo)
    {
      if (_backs != null)
      { 
        for (var i = 0; i < _backs.Count; ++i)
        {
          // With unitsCount 2 and five backs, only the first two stay visible, and all of them
          // take the hero's faction.
          _backs[i].gameObject.SetActive(i < playerInfo.unitsCount );
          _backs[i].SetData(playerInfo.hero.idFaction, false);
        }
      }
      
      // The empty-deck object shows only when the count is 0 or less.
      cardEmpty.SetActive(playerInfo.unitsCount <= 0);
    }
  }
}
