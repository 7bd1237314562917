using System;
using System.Collections.Generic;

/// <summary>
/// The save file with all persistent data. 
/// </summary>

[Serializable]
public class SaveFile
{
    public string lastLoadedSceneName;
    public long timeStarted;
    public long timeLastSaved;
    public float totalPlayTime;
    /// <summary>
    /// This has no initializer, so it is null until assigned, unlike NotebookLogs.
    /// </summary>
    public List<string> playedLevels;
    public Dictionary<string, string[]> NotebookLogs = new Dictionary<string, string[]>();
}
