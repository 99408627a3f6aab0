/*
 * Serializable progress for one achievement: a completion flag and a running count.
 */
#pragma warning disable 0649

using System;

namespace Profile
{
  [Serializable]
  public class AchievementResult
  {
    public bool Complete;
    public int CurrentCount;
  }
}
