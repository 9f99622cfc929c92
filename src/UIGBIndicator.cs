using UnityEngine;

/// <summary>
/// Class that handles putting the current GB to a UILabel component.
/// It polls the profile wallet, making sure to update the UILabel text
/// when the current hard currency value is changed
/// </summary>
public class UIGBIndicator : MonoBehaviour
{
    private UILabel _uiLabel;
    private int _currentGoldenBallCount = -1;

    private void Awake()
    {
        this._uiLabel = gameObject.GetComponent<UILabel>();
    }

    private void Update()
    {
        Wallet wallet = UnityService<PersistentManager>.Instance.ProfileWallet;
        // Polls the wallet each frame and rebuilds the label text only when the hard currency
        // value changes.
        if (_currentGoldenBallCount != wallet.GetValue(WalletName.HardCurrency))
        {
            _currentGoldenBallCount = wallet.GetValue(WalletName.HardCurrency);
            this._uiLabel.text = _currentGoldenBallCount.ToString();
        }
    }
}
