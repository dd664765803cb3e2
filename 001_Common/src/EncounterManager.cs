using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TelmeRix;
using UnityEngine;

/// <summary>
/// Runs the battle a quest on the kingdom map leads to. A story quest, when the player stands on
/// the story's quest, has its set wave; any other quest has waves of enemies from the groups, each
/// wave filled within the player's wave budget. Each wave is started and the battle is stepped
/// every frame until one side has won. A won battle is recorded (experience, encounters won, the
/// streak), pays its splints and a sword, and leads through the chest to the loot screen; a lost
/// one shows the game over screen. With the simulator on, the battle plays itself, and the
/// simulator hears how it ended. Until the tutorial is over, every battle is the tutorial's: the
/// troll-goblin alone, who growls as it appears and taunts the heroes at each hit; the battle won
/// after the menu's tutorial step ends the tutorial.
/// </summary>
public class EncounterManager : MonoBehaviour
{
    [SerializeField]
    private CombatManager _combatManager;

    [SerializeField]
    private WaveCounter _waveCounter;

    [SerializeField]
    private GameOverScreen _gameOverScreen;

    [SerializeField]
    private ExperienceBar _experienceBar;

    [SerializeField, Tooltip("Plays the battle when enabled")]
    private Simulator _simulator;

    [Header("Waves")]
    [SerializeField]
    private Group[] _groups;

    [SerializeField]
    private int _waveCount = 3;

    [SerializeField, Tooltip("The spawn slots that the enemies of a wave take, in turn; one for each spawn slot")]
    private int[] _slotOrder;

    [SerializeField]
    private StoryQuest[] _storyQuests;

    [SerializeField, Tooltip("Seconds between the end of a wave and the next")]
    private float _waveDelay = 1f;

    [Header("Tutorial")]
    [SerializeField]
    private Enemy _tutorialEnemy;

    [SerializeField]
    private EnemyTaunt _enemyTaunt;

    [Header("Victory")]
    [SerializeField, SceneSelect]
    private string _chestScene;

    [SerializeField, Tooltip("Seconds the experience bar shows before the chest")]
    private float _victoryDelay = 2f;

    /// <summary>
    /// The story quest of this battle; null for any other quest.
    /// </summary>
    public static StoryQuest StoryQuest { get; private set; }

    private readonly List<Wave> _waves = new List<Wave>();
    private int _waveIndex;
    private bool _fighting;

    private bool Simulating
    {
        get { return _simulator != null && _simulator.enabled; }
    }

    private void Awake()
    {
        StoryQuest = FindStoryQuest();
    }

    private void OnDestroy()
    {
        StoryQuest = null;
    }

    /// <summary>
    /// Waits a frame, so that CombatManager has set up the heroes.
    /// </summary>
    private IEnumerator Start()
    {
        // The active hero of an earlier battle may have fallen since.
        CombatManager.ActiveHeroIndex = -1;
        _combatManager.EnemyLevel = Player.Instance.Difficulty.EnemyLevel;

        if (Player.Instance.TutorialIndex < 3)
        {
            var wave = new Wave { Enemies = new Enemy[_slotOrder.Length] };
            wave.Enemies[_slotOrder[0]] = _tutorialEnemy;
            _waves.Add(wave);
            _combatManager.OnNewWave.AddListener(() => _enemyTaunt.ShowTaunt(_combatManager.AliveEnemies[0].TauntBalloonPoint.position, TauntType.Growl));
            _combatManager.OnAttack += TauntAtHit;
        }
        else if (StoryQuest != null)
        {
            _waves.Add(StoryWave(StoryQuest));
        }
        else
        {
            for (int i = 0; i < _waveCount; i++)
            {
                _waves.Add(RandomWave());
            }
        }

        yield return null;
        StartWave();
    }

    private void Update()
    {
        if (!_fighting)
        {
            return;
        }

        if (Simulating)
        {
            Simulate();
        }

        TurnResult result = _combatManager.ProcessTurn();
        if (result == TurnResult.HeroesWon)
        {
            _fighting = false;
            StartCoroutine(WaveWon());
        }
        else if (result == TurnResult.EnemiesWon)
        {
            _fighting = false;
            EnemiesWon();
        }
    }

    /// <summary>
    /// Goes on with the battle after the heroes have been revived on the game over screen.
    /// </summary>
    public void ResetGame()
    {
        _fighting = true;
    }

    /// <summary>
    /// The story quest of the player's story index, when the player stands where it is.
    /// </summary>
    private StoryQuest FindStoryQuest()
    {
        var map = MapDataController.Instance;
        if (map.PlayerWorldPosition != map.StoryQuestPosition)
        {
            return null;
        }
        return _storyQuests.FirstOrDefault(quest => quest.StoryIndex == Player.Instance.StoryIndex);
    }

    private Wave StoryWave(StoryQuest quest)
    {
        var wave = new Wave { Enemies = new Enemy[_slotOrder.Length] };
        for (int slot = 0; slot < quest.Slots.Length; slot++)
        {
            Slot choice = quest.Slots[slot];
            if (choice.Enemies.Length > 0)
            {
                wave.Enemies[slot] = choice.Enemies.PickElement();
            }
            else if (choice.Groups.Length > 0)
            {
                wave.Enemies[slot] = choice.Groups.PickElement().Enemies.PickElement();
            }
        }
        return wave;
    }

    /// <summary>
    /// Random groups go into the slots in turn for as long as one still fits the budget.
    /// </summary>
    private Wave RandomWave()
    {
        int budget = Player.Instance.Difficulty.WaveBudget;
        var wave = new Wave { Enemies = new Enemy[_slotOrder.Length] };
        foreach (int slot in _slotOrder)
        {
            int left = budget - wave.PointCost;
            Group[] affordable = _groups.Where(group => group.PointCost <= left).ToArray();
            if (affordable.Length == 0)
            {
                break;
            }

            Group group = affordable.PickElement();
            wave.Enemies[slot] = group.Enemies.PickElement();
            wave.PointCost += group.PointCost;
        }
        return wave;
    }

    private void StartWave()
    {
        _waveCounter.Set(_waveIndex + 1, _waves.Count);
        StartCoroutine(_combatManager.StartWave(_waves[_waveIndex]));
        _fighting = true;
    }

    private IEnumerator WaveWon()
    {
        _waveIndex++;
        if (_waveIndex < _waves.Count)
        {
            // The last enemies fall before the next wave comes.
            yield return Yielders.Wait(_waveDelay);
            _combatManager.ResetWave();
            StartWave();
        }
        else
        {
            yield return StartCoroutine(HeroesWon());
        }
    }

    private IEnumerator HeroesWon()
    {
        _combatManager.BattleEnded = true;

        var player = Player.Instance;
        // Every enemy of the battle counts, the summoned ones too.
        player.Party.Experience += _combatManager.AllEnemies.Sum(enemy => enemy.Exp);
        player.EncountersWon++;
        // The battle won after the menu's step ends the tutorial; the loot screen then leads to
        // the last kingdom.
        if (player.TutorialIndex == 2)
        {
            player.TutorialIndex = 3;
        }
        MapDataController.Instance.SetEncounterResult(EncounterResult.Succes);
        _combatManager.SpawnCoins(Vector2.zero, 1f, true);

        if (Simulating)
        {
            _simulator.HeroesWin();
        }

        SwordLootScreen.NewSword = DropSword();

        _experienceBar.Show();
        _experienceBar.UpdateProgress();
        yield return Yielders.Wait(_victoryDelay);
        while (_experienceBar.IsShowingRewardBanner)
        {
            yield return null;
        }
        _experienceBar.Hide();

        SceneLoader.Instance.LoadScene(_chestScene, true, true);
    }

    private void EnemiesWon()
    {
        if (Simulating)
        {
            _simulator.EnemiesWin();
        }
        _gameOverScreen.ShowGameOverScreen();
    }

    /// <summary>
    /// The troll-goblin's taunt at a hit that it lives through: effective or not.
    /// </summary>
    private void TauntAtHit(EncounterPawn target, bool effective)
    {
        if (target is Enemy && target.IsAlive)
        {
            _enemyTaunt.ShowTaunt(target.TauntBalloonPoint.position, effective ? TauntType.Hurt : TauntType.Ineffective);
        }
    }

    /// <summary>
    /// The chest's sword: while the tutorial runs, the accordion that its menu step equips; after,
    /// any sword of the game, by its drop weight. One the player owns already merges into it on the
    /// loot screen.
    /// </summary>
    private static Sword DropSword()
    {
        if (Player.Instance.TutorialIndex < 3)
        {
            return SwordCollection.Instance.GetSwordByTag("accordion");
        }

        List<Sword> swords = SwordCollection.Instance.GetAllSwordsList(false);
        float pick = Random.Range(0f, swords.Sum(sword => sword.DropWeight));
        foreach (Sword sword in swords)
        {
            pick -= sword.DropWeight;
            if (pick <= 0f)
            {
                return sword;
            }
        }
        return swords[swords.Count - 1];
    }

    /// <summary>
    /// The simulator's tap: its choice of enemy, with the active hero.
    /// </summary>
    private void Simulate()
    {
        EncounterHero hero = _combatManager.ActiveHero;
        if (hero == null || !_combatManager.IsEngaged)
        {
            return;
        }

        EncounterPawn target = _simulator.SelectEnemy(_combatManager, hero, hero.Hero);
        if (target != null)
        {
            _combatManager.ActiveAttack(target, Camera.main.WorldToScreenPoint(target.CenterPoint.position));
        }
    }
}
