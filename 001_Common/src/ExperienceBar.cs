/*
 * Fills an image to show the party's progress through its current level and plays a level-up
 * sequence. UpdateProgress starts AnimateProgress when the stored fill differs from GetProgress.
 * The coroutine fills toward its target at 1.35 per second. On reaching a full bar it refreshes
 * the level text, triggers LevelUp, shows the reward banner, waits 2.6 s, empties the bar and
 * restarts toward the same end value.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ExperienceBar : MonoBehaviour
{
	[SerializeField]
	private TMP_Text _text;

	[SerializeField]
	private Animator _animator;

	[SerializeField]
	private Image _overlay;

	[SerializeField]
	private RewardBanner _rewardBanner;

	private float _currentProgress;

	private int _currentLevel;

	private int _showHash = Animator.StringToHash("Show");

	private int _levelUpHash = Animator.StringToHash("LevelUp");

	public bool IsShowingRewardBanner => _rewardBanner.IsShowing;

	private void Awake()
	{
		SetLevel();
		SetExpBar(GetProgress());
	}

	public void Show()
	{
		SetAnimatorShow(true);
	}

	public void Hide()
	{
		SetAnimatorShow(false);
	}

	public void UpdateProgress()
	{
		float progress = GetProgress();
		if (_currentProgress != progress)
		{
			StartCoroutine(AnimateProgress(progress));
		}
	}

	private IEnumerator AnimateProgress(float end)
	{
		// A lower end value, or a party level above the one shown, means a level was passed, so
		// the bar fills to 1 first. For example, going from 0.8 to 0.3 fills to 1, levels up, then
		// fills from 0 to 0.3.
		float target = end < _currentProgress ? 1f : end;
		if (end > _currentProgress && _currentLevel < TelmeRix.Player.Instance.Party.Level)
		{
			target = 1f;
		}
		while (_currentProgress < target)
		{
			_currentProgress += Time.deltaTime * 1.35f;
			if (_currentProgress > target)
			{
				_currentProgress = target;
			}
			SetExpBar(_currentProgress);
			yield return null;
		}
		if (_currentProgress >= 1f)
		{
			SetLevel();
			_animator.SetTrigger(_levelUpHash);
			if (!_rewardBanner.gameObject.activeSelf)
			{
				_rewardBanner.gameObject.SetActive(true);
			}
			_rewardBanner.ShowLevel(TelmeRix.Player.Instance.Party.LevelDisplay);
			yield return new WaitForSeconds(2.6f);
			_currentProgress = 0f;
			SetExpBar(_currentProgress);
			// SetLevel has already updated _currentLevel, so the rerun fills straight from 0 to
			// end.
			StartCoroutine(AnimateProgress(end));
		}
	}

	private void SetLevel()
	{
		string levelDisplay = TelmeRix.Player.Instance.Party.LevelDisplay;
		_currentLevel = TelmeRix.Player.Instance.Party.Level;
		string text = Localizer.Localize("[level_text_characters]");
		_text.text = string.Format("{0}{1}", text, levelDisplay);
	}

	private void SetExpBar(float progress)
	{
		_overlay.fillAmount = progress;
		_currentProgress = progress;
	}

	private float GetProgress()
	{
		float experience = TelmeRix.Player.Instance.Party.Experience;
		int level = TelmeRix.Player.Instance.Party.Level;
		float requiredExp = Balancing.GetRequiredExp(level);
		float levelExp = Balancing.GetRequiredExp(level + 1) - requiredExp;
		float gainedExp = experience - requiredExp;
		// Returns the fraction of the current level's experience span. For example, thresholds 100
		// and 250 with 175 experience give 75/150 = 0.5.
		return gainedExp / levelExp;
	}

	private void SetAnimatorShow(bool value)
	{
		_animator.SetBool(_showHash, value);
	}
}
