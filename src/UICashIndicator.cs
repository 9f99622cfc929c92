/*
 * Shows the soft currency on a UILabel, polling the profile wallet every frame and counting the
 * shown number toward the wallet value rather than jumping to it. While counting, a scale-up tween
 * plays once. After the value settles and that tween has been disabled, a scale-down tween plays.
 */
using UnityEngine;

/// <summary>
/// Class that handles putting the current cash to a UILabel component.
/// It polls the profile wallet and animates the UILabel text towards
/// the current soft currency value when it changes
/// </summary>
public class UICashIndicator : MonoBehaviour
{
    /// <summary>
    /// Static and shared by every indicator, with -1 meaning not yet read. A newly created
    /// indicator therefore continues from the last counted value instead of counting up from zero.
    /// </summary>
    private static float _currentMoneyCount = -1;

    private UILabel _uiLabel;
    private TweenScale _scaleUpTransition;
    private TweenScale _scaleDownTransition;
    private bool _scaledUp = false;

    private int _currentMoneyLabel = -1;

    private void Awake()
    {
        this._uiLabel = gameObject.GetComponent<UILabel>();

        TweenScale[] tween=gameObject.GetComponents<TweenScale>();
        foreach (TweenScale t in tween)
        {
            // The tween in group 1 is the scale-up tween, and every other tween is treated as
            // scale-down. If there are several, the last one found wins.
            if (t.tweenGroup == 1)
            {
                this._scaleUpTransition = t;
            }
            else
            {
                this._scaleDownTransition = t;
            }
        }
    }
    
    private void Update()
    {
        Wallet wallet = UnityService<PersistentManager>.Instance.ProfileWallet;
        if ((int)_currentMoneyCount != wallet.GetValue(WalletName.SoftCurrency)) {

            // On the very first reading the value snaps to the wallet amount without animating.
            if (_currentMoneyCount == -1) {
                _currentMoneyCount = wallet.GetValue(WalletName.SoftCurrency);
            } else {

                int desiredValue = wallet.GetValue(WalletName.SoftCurrency);
                var direction = Mathf.Sign(desiredValue - _currentMoneyCount);
                // Speed is half the remaining gap per second, but at least 100. For example, going
                // from 1000 to 1600 gives max(300, 100) = 300 per second, and the speed drops as
                // the gap shrinks.
                var step = Mathf.Max(Mathf.Abs(desiredValue - _currentMoneyCount)/2, 100.0f);
                _currentMoneyCount += direction * Time.deltaTime * step;

                // If this frame's step overshot the target, the sign of the gap flips and the
                // value snaps exactly to the wallet amount.
                if (direction != Mathf.Sign(wallet.GetValue(WalletName.SoftCurrency) - _currentMoneyCount)) {
                    _currentMoneyCount = wallet.GetValue(WalletName.SoftCurrency);
                }

                // The scale-up starts only when no scale-down is still running.
                if (!this._scaledUp && !this._scaleDownTransition.enabled) {
                    this._scaledUp = true;
                    this._scaleUpTransition.Reset();
                    this._scaleUpTransition.enabled = true;
                }
            }
        } else if (this._scaledUp && !this._scaleUpTransition.enabled) {
            this._scaledUp = false;
            this._scaleDownTransition.Reset();
            this._scaleDownTransition.enabled = true;
        }

        // The label text is rewritten only when the integer part changes, and a fresh instance
        // (-1) always writes it on its first frame.
        if ((int)_currentMoneyCount != _currentMoneyLabel)
        {
            _currentMoneyLabel = (int)_currentMoneyCount;
            this._uiLabel.text = _currentMoneyLabel.ToString();
        }
    }

    /// <summary>
    /// Disabling the tween here is what lets Update start the scale-down; ScaleDownTransDone does
    /// the same for the next scale-up.
    /// </summary>
    public void ScaleUpTransDone()
    {
        this._scaleUpTransition.enabled = false;
    }

    public void ScaleDownTransDone()
    {
        this._scaleDownTransition.enabled = false;
    }
}
