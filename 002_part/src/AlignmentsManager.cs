using System;
using System.Collections.Generic;

/// <summary>
/// The line-ups the player has bought, filled from the user data (PlayerManager loads it by
/// name). Line-ups unlocked by level are not listed: AlignmentScroll checks those.
/// </summary>
[Serializable]
public class AlignmentsManager
{
    [Serializable]
    public class AlignmentPlayer
    {
        public int id;
        public int idAlignment;
    }

    public List<AlignmentPlayer> listAlignments = new List<AlignmentPlayer>();

    /// <summary>
    /// id is the server's row id for the purchase of idAlign.
    /// </summary>
    public void AddAlignment(int id, int idAlign)
    {
        if (HasAlignment(idAlign))
            return;
        listAlignments.Add(new AlignmentPlayer() { id = id, idAlignment = idAlign });
    }

    public bool HasAlignment(int idAlign)
    {
        return listAlignments.Exists(a => a.idAlignment == idAlign);
    }
}
