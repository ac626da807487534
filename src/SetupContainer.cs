/*
 * Holds the stage upgrade flags and the level unlock flags as bool arrays and reads or writes them
 * as one XML document, with the attributes setting the element names used in the file. Save
 * creates or truncates the target file and serializes this instance, while Load returns a new
 * instance read from an existing file without changing this one.
 */
using UnityEngine;
using System.IO;

[System.Xml.Serialization.XmlRootAttribute("Setup Liste")]
public class SetupContainer
{
    [System.Xml.Serialization.XmlArrayAttribute("Stage1Upgrades")]
    [System.Xml.Serialization.XmlArrayItemAttribute("Starge1 Tower Setup Eintrag")]
    public bool[] Stage1Upgrade = new bool[3];

    [System.Xml.Serialization.XmlArrayAttribute("Stage2Upgrades")]
    [System.Xml.Serialization.XmlArrayItemAttribute("Starge2 Tower Setup Eintrag")]
    public bool[] Stage2Upgrade = new bool[3];

    [System.Xml.Serialization.XmlArrayAttribute("Stage3Upgrades")]
    [System.Xml.Serialization.XmlArrayItemAttribute("Starge3 Tower Setup Eintrag")]
    public bool[] Stage3Upgrade = new bool[3];

    [System.Xml.Serialization.XmlArrayAttribute("LevelFreigaben")]
    [System.Xml.Serialization.XmlArrayItemAttribute("Levelfreigabe Eintrag")]
    public bool[] LevelFreigaben = new bool[9];

    public static SetupContainer Instanz = new SetupContainer();

    public void Save(string path)
    {

        System.Xml.Serialization.XmlSerializer serializer =
                                        new System.Xml.Serialization.XmlSerializer(typeof(SetupContainer));

        using (FileStream stream = new FileStream(path, FileMode.Create))
        {
            serializer.Serialize(stream, this);
        }
    }

    public SetupContainer Load(string path)
    {
        System.Xml.Serialization.XmlSerializer serializer =
                                    new System.Xml.Serialization.XmlSerializer(typeof(SetupContainer));

        using (FileStream stream = new FileStream(path, FileMode.Open))
        {
            return serializer.Deserialize(stream) as SetupContainer;
        }
    }
}
