/*
 * Caches Animator.StringToHash results in a static dictionary, so each name is hashed only once
 * per process.
 */
using System.Collections.Generic;
using UnityEngine;

public static class AnimatorStringsHashesCache
{
    private static readonly Dictionary<string, int> Hashes = new Dictionary<string, int>();

    public static int GetStringHash(string s)
    {
        int hash;
        // A null string throws ArgumentNullException in the dictionary lookup.
        if (!Hashes.TryGetValue(s, out hash))
        {
            hash = Animator.StringToHash(s);
            Hashes.Add(s, hash);
        }
        return hash;
    }
}
