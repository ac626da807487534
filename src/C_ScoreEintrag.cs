/*
 * Holds one high-score entry: a name and a point value. Its own CompareTo orders entries by name
 * through string.Compare. The two static factories return IComparer objects that order by score,
 * ascending or descending, for use with non-generic sorts.
 */
using System;
using System.Collections.Generic;
using System.Collections;

[System.Serializable]
public class C_ScoreEintrag : IComparable
{
    public C_ScoreEintrag(string Name, int Points)
    {
        m_sName = Name;
        m_iScore = Points;
    }
    /// <summary>
    /// Allows an entry to be created empty, with its properties set afterwards.
    /// </summary>
    public C_ScoreEintrag()
    {
    }
    public string m_sName { get; set; }
    public int m_iScore { get; set; }
    int IComparable.CompareTo(object obj)
    {
        // Any other type makes the cast throw. A null obj passes the cast but then fails when
        // m_sName is read.
        C_ScoreEintrag compareEintrag = (C_ScoreEintrag)obj;
        return string.Compare(this.m_sName, compareEintrag.m_sName);
    }


    #region allgemein

    class sortPointsAscendingHelper : IComparer
    {
        int IComparer.Compare(object a, object b)
        {
            C_ScoreEintrag c1 = (C_ScoreEintrag)a;
            C_ScoreEintrag c2 = (C_ScoreEintrag)b;
            if (c1.m_iScore > c2.m_iScore)
                return 1;
            if (c1.m_iScore < c2.m_iScore)
                return -1;
            else
                return 0;
        }
    }
    public static IComparer sortPointsAscending()
    {
        return new sortPointsAscendingHelper();
    }

    /// <summary>
    /// Puts higher scores first. Equal scores return 0, so their relative order is left to the sort
    /// algorithm.
    /// </summary>
    class sortPointsDescendingHelper : IComparer
    {
        int IComparer.Compare(object a, object b)
        {
            C_ScoreEintrag c1 = (C_ScoreEintrag)a;
            C_ScoreEintrag c2 = (C_ScoreEintrag)b;
            if (c1.m_iScore < c2.m_iScore)
                return 1;
            if (c1.m_iScore > c2.m_iScore)
                return -1;
            else
                return 0;
        }
    }
    public static IComparer sortPointsDescending()
    {
        return new sortPointsDescendingHelper();
    }

    #endregion

}
