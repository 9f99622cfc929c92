using System;
using UnityEngine;

[Serializable]
public abstract class ObjectiveAbstract
{

    #region CONST
    /// <summary>
    /// Stands for no shot limit, large enough that any shot count compares below it.
    /// </summary>
    const int kBigInteger = 100000;
    #endregion

    #region MEMBER VARIABLES
    public bool _isEarned = false;

    // backup variable, helps for debug only
    public Type SerializedClassType;

    [SerializeField]
    public ObjectiveData _objectiveData;
    #endregion

    #region ABSTRACT METHODS
    public abstract bool IsObjectiveEarned();
    #endregion

    #region PUBLIC METHODS

    public ObjectiveAbstract()
    {
        SerializedClassType = GetType();
    }

    // Property for getting for isEarned member variable
    public bool IsEarned
    {
        get
        {
            return _isEarned;

        }
        // Pays the reward only on the first change from unearned to earned. Once earned, later
        // sets are ignored, so the reward is never paid twice.
        set
        {
            if (!_isEarned && value)
            {
                UnityService<TransientDataManager>.Instance.NumberOfObjectivesUnlockedThisTime++;

                switch (_objectiveData.CurrencyRewardType)
                {
                    case ObjectiveData.RewardTypeEnum.soft:
                        UnityService<PersistentManager>.Instance.ProfileWallet.Deposit(WalletName.SoftCurrency, _objectiveData.CurrencyAmount,"Stars");
                        break;

                    case ObjectiveData.RewardTypeEnum.hard:
                        UnityService<PersistentManager>.Instance.ProfileWallet.Deposit(WalletName.HardCurrency, _objectiveData.CurrencyAmount,"Stars");
                        break;
                    default:
                        break;
                }
            }
            else if (_isEarned)
            {
                // Earned objectives cannot be cleared through this setter; only ResetObjective
                // clears them.
                return;
            }
            _isEarned = value;
        }
    }

    // Returns true if the value passed in the parameter is greater that the subobjective min distance
    public virtual bool IsGreaterThan(float value)
    {
        return false;
    }

    // Returns true if the value passed in the parameter is lower that the subobjective min distance
    public virtual bool IsLessThan(float value)
    {
        return false;
    }

    public void ResetObjective()
    {
        _isEarned = false;
    }
    #endregion

    #region PROTECTED METHODS
    /// <summary>
    /// Returns shots relative to par: eagle -2, birdie -1, par 0, bogey 1. OneShot and entireHole
    /// are not matched and give 0.
    /// </summary>
    protected int EnumToIntConvertion(ObjectiveData.DurationShotsEnum duration)
    {
        int converted = 0;
        switch (duration)
        {
            // A big number means no duration
            case ObjectiveData.DurationShotsEnum.none:
                converted = kBigInteger;
                break;

            case ObjectiveData.DurationShotsEnum.eagle:
                converted = -2;
                break;

            case ObjectiveData.DurationShotsEnum.birdie:
                converted = -1;
                break;

            case ObjectiveData.DurationShotsEnum.par:
                converted = 0;
                break;

            case ObjectiveData.DurationShotsEnum.bogey:
                converted = 1;
                break;
        }

        return converted;
    }

    /// <summary>
    /// Debug trace of the objective checks, shown in blue in the console.
    /// </summary>
    protected void ShowLog_BlueColor(string text)
    {
        Debug.Log("<color=blue>" + text + "</color>");
    }
    #endregion
}
