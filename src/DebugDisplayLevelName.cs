/*
 * Shows a debug label holding the chosen hole name, a comma and the current scene name. Start
 * caches the label, and Update rebuilds the text only while the dirty flag is set. SetDirty
 * requests one more rebuild.
 */
using UnityEngine;

public class DebugDisplayLevelName : MonoBehaviour
{
  private UILabel _levelNameLable;

  private bool _dirty = true;

  private void Start()
  {
    _levelNameLable = gameObject.GetComponent<UILabel>();
  }

  private void Update()
  {
    if (_dirty)
    {
      UpdateLevelName();
    }
  }

  private void UpdateLevelName()
  {
		if(HolePositionManager.Instance != null)
		{
			_levelNameLable.text = HolePositionManager.Instance.GetChosenHoleName();
		}
		
    // Without a LevelManager the label is cleared, which discards any hole name just written.
    // Otherwise the scene name is appended to whatever text the label already holds.
    if (LevelManager.Instance == null)
    {
      _levelNameLable.text = string.Empty;
    }
    else
    {
      if (UnityService<TransientDataManager>.Instance.LoadFromContext == true &&
          UnityService<TransientDataManager>.Instance.CurrentLevelInfo != null)
      {
        _levelNameLable.text += "," + UnityService<TransientDataManager>.Instance.CurrentLevelInfo.LevelScene;
      }
      else
      {
        _levelNameLable.text += "," + Application.loadedLevelName;
      }
    }
    _dirty = false;
  }

  public void SetDirty()
  {
    _dirty = true;
  }


}
