using System;

/// <summary>
/// Arguments of the level-loading-finished event.
/// </summary>
public class LevelLoadingFinishedEventArgs : EventArgs
{
}
