/*
 * Keeps the player's name, running points, score entries and unlock flags on a static
 * Score_Manager instance, and writes them as XML under Application.persistentDataPath. Save sorts
 * the in-memory list, copies it into the static ScoreContainer's array and serializes that to
 * Highscore.xml, and Load reads the file back into the list. SaveSetup and LoadSetup move the
 * upgrade and level unlock arrays to and from Setup.xml through the static SetupContainer.
 */
using UnityEngine;
using System.Collections;
using System.IO;


// ScoreListe
[System.Xml.Serialization.XmlRootAttribute("Score Liste")]
public class ScoreContainer
{
    [System.Xml.Serialization.XmlArrayAttribute("Score Eintraege")]
    [System.Xml.Serialization.XmlArrayItemAttribute("Score Eintrag")]
    public C_ScoreEintrag[] ScoreList;

    public static ScoreContainer Instanz = new ScoreContainer();

    /// <summary>
    /// Replaces the array with a new one of that length, whose slots stay null until they are
    /// filled.
    /// </summary>
    public void SetSize(int NewSize)
    {
        ScoreList = new C_ScoreEintrag[NewSize];
    }

    public void Save(string path)
    {

        System.Xml.Serialization.XmlSerializer serializer =
                                    new System.Xml.Serialization.XmlSerializer(typeof(ScoreContainer));

        // FileMode.Create overwrites any existing file, so each save replaces the whole stored
        // list.
        using (FileStream stream = new FileStream(path, FileMode.Create))
        {
            serializer.Serialize(stream, this);
        }
    }

    /// <summary>
    /// Returns a new container read from the file and leaves this one unchanged; FileMode.Open
    /// throws if the file is missing.
    /// </summary>
    public ScoreContainer Load(string path)
    {
        System.Xml.Serialization.XmlSerializer serializer =
                                    new System.Xml.Serialization.XmlSerializer(typeof(ScoreContainer));

        using (FileStream stream = new FileStream(path, FileMode.Open))
        {
            return serializer.Deserialize(stream) as ScoreContainer;
        }
    }
}

// Haupt-Script
[System.Serializable]
public class Score_Manager
{
    public string m_sName;
    public int m_iPunkte;

    public ArrayList m_alScoreListe = new ArrayList();

    public bool[] Stage1Upgrades = new bool[3];
    public bool[] Stage2Upgrades = new bool[3];
    public bool[] Stage3Upgrades = new bool[3];
    public bool[] Levelfreigaben = new bool[10];

    public static Score_Manager Instanz = new Score_Manager();

    /// <summary>
    /// Takes a snapshot of the current name and points in a new entry, so later changes to the
    /// points do not alter it.
    /// </summary>
    public void AddScoreEintrag()
    {
        // Eintrag wird erstellt und an die Liste angehängt
        C_ScoreEintrag TempEintrag = new C_ScoreEintrag();
        TempEintrag.m_sName = this.m_sName;
        TempEintrag.m_iScore = this.m_iPunkte;
        m_alScoreListe.Add(TempEintrag);
    }

    public void AddPoints(int AdditionalPunkte)
    {
        m_iPunkte = m_iPunkte + AdditionalPunkte;
    }

    /// <summary>
    /// No lower bound is applied, so the total can go negative; SubPoints does the same
    /// subtraction.
    /// </summary>
    public void RemovePoints(int Value)
    {
        m_iPunkte = m_iPunkte - Value;
    }

    public int GetPoints()
    {
        return m_iPunkte;
    }


    public void Save()
    {
        ScoreContainer.Instanz.SetSize(m_alScoreListe.Count);
            // With an empty list nothing is written, so an older Highscore.xml stays on disk.
            if (m_alScoreListe.Count > 0)
            {
                //Alle ScoreEinträge in ScoreListe kopieren
                SortScoreList();
                for(int i = 0; i < m_alScoreListe.Count; i++)
                {
                    ScoreContainer.Instanz.ScoreList[i] = (C_ScoreEintrag) m_alScoreListe[i];
                }

                ScoreContainer.Instanz.Save(Path.Combine(Application.persistentDataPath, "Highscore.xml"));
            }
    }

    public void Load()
    {
            if (File.Exists(Path.Combine(Application.persistentDataPath, "Highscore.xml")))
            {
                ScoreContainer TempContainer = ScoreContainer.Instanz.Load(Path.Combine(Application.persistentDataPath, "Highscore.xml"));
                m_alScoreListe.Clear();
                
                for (int i = 0; i < TempContainer.ScoreList.Length; i++)
                {
                    m_alScoreListe.Add(TempContainer.ScoreList[i]);
                }
                SortScoreList();
            }
    }

    public void SaveSetup()
    {
        // These lines assign array references, so the container shares the arrays that this
        // manager keeps changing.
        SetupContainer.Instanz.LevelFreigaben = Levelfreigaben;
        SetupContainer.Instanz.Stage1Upgrade = Stage1Upgrades;
        SetupContainer.Instanz.Stage2Upgrade = Stage2Upgrades;
        SetupContainer.Instanz.Stage3Upgrade = Stage3Upgrades;
        SetupContainer.Instanz.Save(Path.Combine(Application.persistentDataPath, "Setup.xml"));
    }

    public void LoadSetup()
    {
        if (File.Exists(Path.Combine(Application.persistentDataPath, "Setup.xml")))
        {
            SetupContainer SetupCont = SetupContainer.Instanz.Load(Path.Combine(Application.persistentDataPath, "Setup.xml"));
            // The loaded arrays replace the current ones, so their lengths follow what the file
            // held.
            Levelfreigaben = SetupCont.LevelFreigaben;
            Stage1Upgrades = SetupCont.Stage1Upgrade;
            Stage2Upgrades = SetupCont.Stage2Upgrade;
            Stage3Upgrades = SetupCont.Stage3Upgrade;
        }
    }

    public void SubPoints(int SubstractionPunkte)
    {
        m_iPunkte = m_iPunkte - SubstractionPunkte;
    }

    public void SetName(string InputName)
    {
        m_sName = InputName;
    }

    public void SortScoreList()
    {
        m_alScoreListe.Sort(C_ScoreEintrag.sortPointsDescending());
    }

    public ArrayList GetScore()
    {
        return m_alScoreListe;
    }

    public void Reset()
    {
        m_sName = string.Empty;
        m_iPunkte = 0;
    }

    /// <summary>
    /// Unlike Reset, this also starts a new empty score list and clears the level unlock flags, but
    /// it leaves the stage upgrade flags as they are.
    /// </summary>
    public void Initialize()
    {
        m_sName = string.Empty;
        m_iPunkte = 0;
        m_alScoreListe = new ArrayList();

        for (int i = 0; i < Levelfreigaben.Length; i++)
        {
            Levelfreigaben[i] = false;
        }
    }

}
