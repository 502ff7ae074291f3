/*
 * One recorded run, saved by GhostStorage as JSON, holding its metadata, path data in PathEntry
 * layout and finishing score.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class RecordedPath
{
    public string type = "WormEscape";

    public DateTime creationDate;

    public string countryCode;
    public string userId;
    public string levelId;

    public List<int> pathData;

    public float time;

    [NonSerialized]
    public string FileName;
}
