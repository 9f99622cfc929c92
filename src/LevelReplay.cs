/*
 * Holds one hole's replay: the level number, wind, tee, difficulty and hole index, the golfer's
 * look, and a capped list of recorded shots that ReplayManager fills while playing and reads back
 * during playback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

[Serializable]  
public class LevelReplay
{
  private bool _saveMemoryMode = false;
  private int _maxStrokesToSave = 7;
  private int _strokesToSaveBeforeGap = 3;

  public int LevelNum;
  public ReplayGolferCustomization GolferCustomization;
  public List<ShotReplay> ShotReplays;

  public WWWSerializable.Vector3 WindDirection;
  public float WindForce;
  public LevelInfo.StartPosition TeePosition;
  public LevelInfo.HoleDifficulty HoleDifficulty;
  public int HoleIndex;

  public LevelReplay()
  {
    GolferCustomization = new ReplayGolferCustomization();
    ShotReplays = new List<ShotReplay>();
  }

  public void Reset()
  {
    ShotReplays.Clear();
  }

  /// <summary>
  /// Appends shots until seven are stored, then keeps the first three plus only the newest one. For
  /// example, the eighth shot trims shots 1–7 to [1,2,3] and appends 8, giving [1,2,3,8]. The ninth
  /// then gives [1,2,3,9]. Once trimming has started it continues for every later shot.
  /// </summary>
  public void AddShotReplay(ShotReplay replay)
  {
    if (ShotReplays.Count < _maxStrokesToSave && _saveMemoryMode == false)
    {
      ShotReplays.Add(replay);
    }
    else
    {
      _saveMemoryMode = true;

      while (ShotReplays.Count > _strokesToSaveBeforeGap)
        ShotReplays.RemoveAt(ShotReplays.Count - 1);

      ShotReplays.Add(replay);
    }
  }
}
