/// <summary>
/// Delegate signature for handlers told that a level finished loading, given its name and event
/// arguments.
/// </summary>
public delegate void LevelLoadingFinishedHandler(string levelName, LevelLoadingFinishedEventArgs e);
