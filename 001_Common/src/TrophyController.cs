using System;
using System.Collections;
using System.Collections.Generic;
using SVGImporter;
using TelmeRix;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Keeps the statistics the trophies track and the trophies' completion. Callers report a
/// statistic with SetValue; its SetType in TrophyStatistics says whether the value is added to the
/// kept one, replaces it, or replaces it only when greater. Each trophy on that statistic is then
/// updated and completes at most once. Completed trophies wait for ShowNotifications(true) and
/// are then announced one after another. Statistic values and completion are saved through the
/// Archive.
/// </summary>
public class TrophyController : MonoBehaviour, IArchivable
{
    public static TrophyController Instance { get; private set; }

    [SerializeField]
    Trophy[] _trophies;

    [SerializeField]
    TrophyStatistics _statistics;

    [Header("Notification")]
    [SerializeField]
    GameObject _notification;

    [SerializeField]
    TMP_Text _notificationTitle;

    [SerializeField]
    SVGImage _notificationGraphic;

    [SerializeField]
    float _notificationDuration = 3;

    readonly Dictionary<string, float> _values = new Dictionary<string, float>();
    readonly Queue<Trophy> _pendingNotifications = new Queue<Trophy>();
    readonly List<UnityAction<string>> _completeListeners = new List<UnityAction<string>>();
    bool _showNotifications;
    bool _isNotifying;

    void Awake()
    {
        if (Instance != null)
            throw new Exception("Multiple instances of singleton TrophyController.");
        Instance = this;

        if (_notification)
        {
            _notification.SetActive(false);
        }

        // Trophies are assets shared by every scene, so the listeners are removed again in
        // OnDestroy.
        for (int i = 0; i < _trophies.Length; i++)
        {
            Trophy trophy = _trophies[i];
            UnityAction<string> listener = title => OnTrophyCompleted(trophy);
            trophy.OnComplete.AddListener(listener);
            _completeListeners.Add(listener);
        }
    }

    void OnDestroy()
    {
        for (int i = 0; i < _completeListeners.Count; i++)
        {
            _trophies[i].OnComplete.RemoveListener(_completeListeners[i]);
        }
        Instance = null;
    }

    public Trophy[] Trophies
    {
        get
        {
            return _trophies;
        }
    }

    /// <summary>
    /// Reports a statistic. A tag that TrophyStatistics does not list is tracked by no trophy and
    /// is ignored with a warning.
    /// </summary>
    public void SetValue(string statisticTag, float value)
    {
        TrophyStatistic statistic = GetStatistic(statisticTag);
        if (statistic == null)
        {
            Debug.LogWarningFormat("The statistic {0} is not in the trophy statistics", statisticTag);
            return;
        }

        float current = GetValue(statisticTag);
        switch (statistic.SetType)
        {
            case SetType.Add:
                current += value;
                break;
            case SetType.Replace:
                current = value;
                break;
            case SetType.ReplaceIfGreater:
                current = Mathf.Max(current, value);
                break;
        }
        _values[statisticTag] = current;

        for (int i = 0; i < _trophies.Length; i++)
        {
            if (_trophies[i].StatisticTag == statisticTag)
            {
                _trophies[i].UpdateValue(current);
            }
        }
    }

    /// <summary>
    /// Progress as "value/goal", for example "3/5". The value is capped at the goal, and a
    /// completed trophy shows its goal even when the statistic has gone down since.
    /// </summary>
    public string GetProgress(Trophy trophy)
    {
        float value = trophy.IsCompleted
            ? trophy.CompleteValue
            : Mathf.Min(GetValue(trophy.StatisticTag), trophy.CompleteValue);
        return string.Format("{0}/{1}", value.FormatBigNumber(), trophy.CompleteValue.FormatBigNumber());
    }

    /// <summary>
    /// While false, completed trophies are only queued; true announces the queued ones and every
    /// later one as it completes.
    /// </summary>
    public void ShowNotifications(bool show)
    {
        _showNotifications = show;
        if (_showNotifications && !_isNotifying && _pendingNotifications.Count > 0)
        {
            StartCoroutine(DoShowNotifications());
        }
    }

    void OnTrophyCompleted(Trophy trophy)
    {
        _pendingNotifications.Enqueue(trophy);
        ShowNotifications(_showNotifications);
    }

    IEnumerator DoShowNotifications()
    {
        _isNotifying = true;
        while (_showNotifications && _pendingNotifications.Count > 0)
        {
            Trophy trophy = _pendingNotifications.Dequeue();
            if (_notificationTitle)
            {
                _notificationTitle.text = Localizer.Localize(trophy.Title);
            }
            if (_notificationGraphic)
            {
                _notificationGraphic.vectorGraphics = trophy.Graphic;
            }
            if (_notification)
            {
                _notification.SetActive(true);
                yield return new WaitForSeconds(_notificationDuration);
                _notification.SetActive(false);
            }
        }
        _isNotifying = false;
    }

    TrophyStatistic GetStatistic(string statisticTag)
    {
        TrophyStatistic[] statistics = _statistics.Statistics;
        for (int i = 0; i < statistics.Length; i++)
        {
            if (statistics[i].Tag == statisticTag)
            {
                return statistics[i];
            }
        }
        return null;
    }

    float GetValue(string statisticTag)
    {
        float value;
        return _values.TryGetValue(statisticTag, out value) ? value : 0;
    }

    #region Archival

    /// <summary>
    /// Completion is restored with Initialize, so a trophy completed in an earlier run does not
    /// complete and announce itself again.
    /// </summary>
    public void Load(Archive archive)
    {
        _values.Clear();
        TrophyStatistic[] statistics = _statistics.Statistics;
        for (int i = 0; i < statistics.Length; i++)
        {
            _values[statistics[i].Tag] = archive.LoadFloat("statistic_" + statistics[i].Tag, 0);
        }
        for (int i = 0; i < _trophies.Length; i++)
        {
            _trophies[i].Initialize(archive.LoadInt("trophy_" + _trophies[i].name, 0) == 1);
        }
    }

    public void Save(Archive archive)
    {
        TrophyStatistic[] statistics = _statistics.Statistics;
        for (int i = 0; i < statistics.Length; i++)
        {
            archive.Save("statistic_" + statistics[i].Tag, GetValue(statistics[i].Tag));
        }
        for (int i = 0; i < _trophies.Length; i++)
        {
            archive.Save("trophy_" + _trophies[i].name, _trophies[i].IsCompleted ? 1 : 0);
        }
    }

    #endregion
}
