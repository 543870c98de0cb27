/*
 * Loads the planet system data once during boot and answers lookups on it. Init parses the XML
 * into a tree of systems, planets, stages and stage properties, then unregisters from the splash
 * screen and calls back. Read fills each object from its element's attributes using reflection.
 * The lookup methods search the loaded tree, and LoadPlanetarySystem also raises
 * planetarySystemLoaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;
using UnityEngine;

/// <summary>
/// The planetary systems, planets, stages and stage properties, read at boot from
/// Resources/XMLFiles/PlanetSystemDetails.xml (decrypted first when XMLEncrypter has encrypted it).
/// Each XML attribute sets the field of the same name.
/// </summary>
public class PlanetSystemDetails : Singleton<PlanetSystemDetails>, IInitCallBack
{
    public static event Action<NORLAVIA_PlanetarySystem> planetarySystemLoaded;

    private List<NORLAVIA_PlanetarySystem> systems = new List<NORLAVIA_PlanetarySystem>();

    public List<NORLAVIA_Planet> Planets
    {
        // Builds a new flattened list on every call, with systems in load order and planets in
        // file order.
        get { return systems.SelectMany(s => s.planets).ToList(); }
    }

    public void Init(Action callBack)
    {
        // Loading finishes before the callback runs, so whatever continues after the callback
        // finds the systems already filled.
        LoadDetails();
        SplashScreen.UnRegisterSingleton(gameObject);
        callBack();
    }

    private void LoadDetails()
    {
        XmlDocument xmlDoc = new XmlDocument();
        // With no resolver set, external DTDs and entities named in the document are never
        // fetched.
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(Resources.Load<TextAsset>("XMLFiles/PlanetSystemDetails").text);
        XmlElement root = xmlDoc.DocumentElement;
        // A plain file has several child nodes, while an encrypted one is a single text node; that
        // text is decrypted and set back as the root's inner markup, which is then parsed as its
        // children.
        if (root.ChildNodes.Count <= 1)
        {
            root.InnerXml = XMLEncrypter.Decrypt(root.InnerText);
        }

        systems = new List<NORLAVIA_PlanetarySystem>();
        foreach (XmlElement systemNode in root.GetElementsByTagName("PlanetarySystem"))
        {
            NORLAVIA_PlanetarySystem system = Read<NORLAVIA_PlanetarySystem>(systemNode);
            system.planets = new List<NORLAVIA_Planet>();
            foreach (XmlElement planetNode in systemNode.GetElementsByTagName("Planet"))
            {
                NORLAVIA_Planet planet = Read<NORLAVIA_Planet>(planetNode);
                planet.stages = new List<NORLAVIA_PlanetStage>();
                foreach (XmlElement stageNode in planetNode.GetElementsByTagName("Stage"))
                {
                    NORLAVIA_PlanetStage stage = Read<NORLAVIA_PlanetStage>(stageNode);
                    // Each stage takes the owning planet's ID, which was read from the planet's
                    // attributes just above.
                    stage.planetID = planet.ID;
                    stage.stageProperties = new List<NORLAVIA_PlanetStageProperties>();
                    foreach (XmlElement propsNode in stageNode.GetElementsByTagName("Properties"))
                    {
                        NORLAVIA_PlanetStageProperties props = Read<NORLAVIA_PlanetStageProperties>(propsNode);
                        props.preAssignedWeaponsList = new List<string>();
                        foreach (XmlElement weapon in propsNode.GetElementsByTagName("Weapon"))
                        {
                            props.preAssignedWeaponsList.Add(weapon.InnerText);
                        }
                        foreach (XmlElement objective in propsNode.GetElementsByTagName("Objective"))
                        {
                            // Each objective's value attribute must be an integer, or int.Parse
                            // throws.
                            props.objectivesDict.Add(objective.GetAttribute("ID"), int.Parse(objective.GetAttribute("value")));
                        }
                        stage.stageProperties.Add(props);
                    }
                    planet.stages.Add(stage);
                }
                system.planets.Add(planet);
            }
            systems.Add(system);
        }
    }

    private static T Read<T>(XmlElement node) where T : new()
    {
        T item = new T();
        foreach (XmlAttribute attribute in node.Attributes)
        {
            // GetField finds only public fields, so every attribute must name a public field of T.
            FieldInfo field = typeof(T).GetField(attribute.Name);
            // Enum fields are parsed by member name, and other fields are converted with the
            // invariant culture, so "1.5" reads as 1.5 whatever the device's locale.
            object value = field.FieldType.IsEnum
                ? Enum.Parse(field.FieldType, attribute.Value)
                : Convert.ChangeType(attribute.Value, field.FieldType, System.Globalization.CultureInfo.InvariantCulture);
            field.SetValue(item, value);
        }
        return item;
    }

    public List<NORLAVIA_PlanetarySystem> GetAllPlanetarySystems()
    {
        return systems;
    }

    /// <summary>
    /// The system with that ID, announced as loaded to whoever keeps the universe.
    /// </summary>
    public NORLAVIA_PlanetarySystem LoadPlanetarySystem(string systemID)
    {
        // An unknown ID gives null, and the event is still raised with null.
        NORLAVIA_PlanetarySystem system = systems.Find(s => s.ID == systemID);
        if (planetarySystemLoaded != null)
            planetarySystemLoaded(system);
        return system;
    }

    public int GetPlanetarySystemIndex(NORLAVIA_PlanetarySystem system)
    {
        // Returns -1 when the system is not in the list.
        return systems.IndexOf(system);
    }

    public NORLAVIA_PlanetarySystem GetPlanetarySystemForStageID(string stageID)
    {
        return systems.Find(s => s.planets.Any(p => p.stages.Any(st => st.ID == stageID)));
    }

    public List<NORLAVIA_PlanetStage> GetStagesForPlanet(string planetID)
    {
        // An unknown planet ID yields an empty list.
        return Planets.Where(p => p.ID == planetID).SelectMany(p => p.stages).ToList();
    }
}
