/*
 * Keeps the set of collected ids in memory. It offers membership checks, a count, a copied list
 * for saving and a loader that replaces the whole set.
 */
using System.Collections.Generic;

public class CollectableSystem
{
    private HashSet<int> unlockedIds = new HashSet<int>();

    public int UnlockedCount => unlockedIds.Count;

    public bool IsUnlocked(int id)
    {
        return unlockedIds.Contains(id);
    }

    public bool Unlock(int id)
    {
        // Returns false for an id already held. UnlockRange relies on this to count only new ids.
        return unlockedIds.Add(id);
    }

    public List<int> GetUnlockedIds()
    {
        return new List<int>(unlockedIds);
    }

    public void LoadUnlockedIds(List<int> ids)
    {
        unlockedIds.Clear();

        if (ids == null)
            return;

        foreach (int id in ids)
        {
            unlockedIds.Add(id);
        }
    }

    public int UnlockRange(int startId, int endId)
    {
        int unlockedNow = 0;
        // The range is inclusive at both ends, and nothing unlocks if startId is greater than
        // endId. For example, 1..3 with 2 already held returns 2.
        for (int id = startId; id <= endId; id++)
        {
            if (Unlock(id))
                unlockedNow++;
        }

        return unlockedNow;
    }
}
