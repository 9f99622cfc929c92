/*
 * Shows the current club's name and icon, refreshing only when ClubSet's current index changes.
 */
using System.Collections.Generic;
using UnityEngine;


[System.Serializable]
public class ClubIcon
{
    public Club.ClubTypes Type;
    public string ClubIconName;
}

public class UIClubWheel : MonoBehaviour
{
    public UILabel _uiClubName;
    public UISprite _uiClubIcon;

    public List<ClubIcon> _clubIcons = new List<ClubIcon>();

    private int _currentClubIndex = -1;

    public void Update () {

        if (ClubSet.Instance != null && _currentClubIndex != ClubSet.Instance.CurrentClubIndex)
        {
            _currentClubIndex = ClubSet.Instance.CurrentClubIndex;
            _uiClubName.text = ClubSet.Instance.Clubs[_currentClubIndex].ClubName;
            // _clubIcons needs an entry for every club type in the set, because Find returns null
            // when none matches.
            ClubIcon icon = _clubIcons.Find(clubIcon => clubIcon.Type == ClubSet.Instance.Clubs[_currentClubIndex].ClubType);
            _uiClubIcon.spriteName = icon.ClubIconName;
        }
	}
}
