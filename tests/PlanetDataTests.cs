/*
 * Encrypts the planet system XML in place and checks that its element names no longer show and
 * that encrypting twice still decrypts to the original content. It then checks that the game boots
 * from the encrypted file with all four systems. The finally block decrypts the file, so it ends
 * up matching its starting content even when an assert fails.
 */
using System.IO;
using System.Xml;
using UnityEngine;
using Xunit;

public class PlanetDataTests : GameTest
{
    static string InnerXml(string path)
    {
        XmlDocument doc = new XmlDocument();
        doc.Load(path);
        // The root's inner XML is compared, so the root element itself is left out of every
        // comparison.
        return doc.DocumentElement.InnerXml;
    }

    [Fact]
    public void EncryptedPlanetDataStillLoadsAndDecryptsBackToTheSameContent()
    {
        string path = Application.dataPath + "/Resources/XMLFiles/PlanetSystemDetails.xml";
        string original = InnerXml(path);
        XMLEncrypter encrypter = new GameObject("XMLEncrypter").AddComponent<XMLEncrypter>();
        try
        {
            encrypter.EncryptXML();
            // The root's name may stay readable, so "PlanetarySystems" is removed before checking
            // that no "PlanetarySystem" text remains.
            Assert.DoesNotContain("PlanetarySystem", File.ReadAllText(path).Replace("PlanetarySystems", ""));
            // Encrypting a second time must not stack: one Decrypt of the inner XML still gives
            // back the original.
            encrypter.EncryptXML();
            Assert.Equal(original, XMLEncrypter.Decrypt(InnerXml(path)));

            // Booting again reads the encrypted file; it must still yield 4 systems with T1 as the
            // first Tutorial stage.
            EngineHost.Reset();
            Commands.Boot();
            Assert.Equal("Scene_Main_Menu", EngineHost.ActiveScene);
            Assert.Equal(4, PlanetSystemDetails.Instance.GetAllPlanetarySystems().Count);
            Assert.Equal("T1", PlanetSystemDetails.Instance.GetStagesForPlanet("Tutorial")[0].ID);
        }
        finally
        {
            encrypter.DecryptXML();
        }
        Assert.Equal(original, InnerXml(path));
    }
}
