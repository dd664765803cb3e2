/*
 * Describes an achievement asset that watches one statistic and completes once a value passes its
 * comparison. Initialize sets the completed flag, then each UpdateValue checks the value against
 * the complete value with the chosen comparator. The first success sets the flag and raises
 * OnComplete with the title; later values are ignored until Initialize sets the flag again.
 */
using System;
using SVGImporter;
using UnityEngine;
using UnityEngine.Serialization;

namespace TelmeRix {
    [CreateAssetMenu]
    public class Trophy : ScriptableObject
    {
        [SerializeField]
        string _title = "[NameMe]";

        [SerializeField]
        SVGAsset _graphic;

        /// <summary>
        /// Keeps data saved under the old field name.
        /// </summary>
        [FormerlySerializedAs("_description")]
        [SerializeField]
        string _uncompleteDescription = "[DescripeMe]";

        [SerializeField] string _completeDescription = "[trophy_description_completed_x]";

        [Header("Win Condition")]
        [StatisticTag]
        [SerializeField] string _statisticTag;

        /// <summary>
        /// Compares with the statistic value on the left; for example, GreaterThan with 10
        /// completes at 11 but not at 10, and GreaterOrEqual completes at 10.
        /// </summary>
        [SerializeField] Comperator _comperator;

        [SerializeField] float _completeValue;

        [SerializeField] bool _singleProgress;

        /// <summary>
        /// Private and not serialized, so it holds only what Initialize and CheckState set.
        /// </summary>
        bool _isCompleted;

        [HideInInspector]
        public UnityEventExt.StringEvent OnComplete = new UnityEventExt.StringEvent();

        #region properties

        public string Title
        {
            get
            {
                return _title;
            }
        }

        public string UncompleteDescription
        {
            get
            {
                return _uncompleteDescription;
            }
        }

        public string CompleteDescription
        {
            get
            {
                return _completeDescription;
            }
        }

        public SVGAsset Graphic
        {
            get
            {
                return _graphic;
            }
        }

        public string StatisticTag
        {
            get
            {
                return _statisticTag;
            }
        }

        public float CompleteValue
        {
            get
            {
                return _completeValue;
            }
        }

        public bool SingleProgress
        {
            get
            {
                return _singleProgress;
            }
        }

        public bool IsCompleted
        {
            get
            {
                return _isCompleted;
            }
        }

        #endregion

        public void Initialize(bool completed)
        {
            _isCompleted = completed;
        }

        public void UpdateValue(float statisticValue)
        {
            CheckState(statisticValue);
        }

        void CheckState(float statisticValue)
        {
            // Once completed, new values are ignored, so OnComplete fires at most once per
            // completion.
            if (_isCompleted) return;

            if (HasCompleted(statisticValue))
            {
                _isCompleted = true;

                OnComplete.Invoke(_title);
            }
        }

        bool HasCompleted(float statisticValue)
        {
            //greather than
            if (_comperator == Comperator.GreaterThan)
            {
                if (statisticValue > _completeValue)
                {
                    return true;
                }
            }
            // equals to
            else if (_comperator == Comperator.Equals)
            {
                // Approximately lets float statistics match without being bit-for-bit equal.
                if (Mathf.Approximately(statisticValue, _completeValue))
                {
                    return true;
                }
            }
            //smaller than
            else if (_comperator == Comperator.LessThan)
            {
                if (statisticValue < _completeValue)
                {
                    return true;
                }
            }
            //greater or equal to
            else if (_comperator == Comperator.GreaterOrEqual)
            {
                if (statisticValue >= _completeValue)
                {
                    return true;
                }
            }

            // Any comparator value other than the four handled never completes.
            return false;
        }
    }
}
