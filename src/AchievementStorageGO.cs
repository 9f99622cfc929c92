/*
 * Contract for an achievement progress store. LoadProgress pairs with the
 * AchievementProgressLoaded event, whose bool reports success, and with IsLoadCompleted and
 * DidLoadSucceed for polling. Two merge methods move records between the store and a handler list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public delegate void IAchievementStorageLoadProgressCallback(IAchievementStorage sender, bool success);

public interface IAchievementStorage
{
    event IAchievementStorageLoadProgressCallback AchievementProgressLoaded;

    void IASUpdate();
    void LoadProgress();
    bool IsLoadCompleted();
    bool DidLoadSucceed();
    void SetProgress(string identifier, int steps, DateTime reportDate);

    bool MergeFromListToStorage(List<AchievementHandler.LocalAchievementRecord> handlerList);
    List<string> MergeFromStorageToList(List<AchievementHandler.LocalAchievementRecord> handlerList);

    void Clear();
}
