/*
 * Encrypts and decrypts the body of one XML file in place. The root's inner XML becomes a single
 * Base64 text node, and decryption turns it back. Both entry points tell the two states apart by
 * the root's child count, and both need Awake to have set the path first. Encrypt and Decrypt are
 * static Rijndael helpers that share one key.
 */
using UnityEngine;
using System.Security.Cryptography;
using System;
using System.Xml;
using System.Text;

/// <summary>
/// A MonoBehaviour class that encypts the XML in given file path
/// </summary>
public class XMLEncrypter : MonoBehaviour 
{
	static string xmlFilePath;
	
	static string key = "REPLACE_WITH_32_CHARACTER_KEY___";

	void Awake()
	{
		// The path is static, so every instance shares the value set by the last Awake that ran.
		xmlFilePath = Application.dataPath + "/Resources/XMLFiles/PlanetSystemDetails.xml";
	}

	/// <summary>
	/// Encrypts the XML at the assigned path, if not already encrypted
	/// </summary>
	public void EncryptXML()
	{
		if(xmlFilePath != null)
		{
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.XmlResolver = null;
			Debug.Log(xmlFilePath);
			xmlDoc.Load(xmlFilePath);
			
			XmlElement root = xmlDoc.DocumentElement;
			Debug.Log(root.Name);
			Debug.Log(root.ChildNodes.Count);
			// An encrypted root holds a single text node, so one child or none is treated as
			// already encrypted. A plain file with only one child element is also skipped.
			if(xmlDoc.DocumentElement.ChildNodes.Count <= 1)
			{
				Debug.Log("Skipping encryption");
				return;
			}
				
			string encData = Encrypt(xmlDoc.DocumentElement.InnerXml);
			
			Debug.Log("Encrypted!");

			xmlDoc.DocumentElement.RemoveAll ();

			xmlDoc.DocumentElement.InnerXml = encData;

			xmlDoc.Save(xmlFilePath);
		}
	}

	/// <summary>
	/// Decrypts the XML at the assigned path, if it is encrypted
	/// </summary>
	public void DecryptXML()
	{
		if(xmlFilePath != null)
		{
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.XmlResolver = null;
			
			xmlDoc.Load(xmlFilePath);
			if(xmlDoc.DocumentElement.ChildNodes.Count <= 1)
			{
				// InnerText holds the Base64 text. The decrypted string replaces it and is parsed
				// back into child nodes.
				xmlDoc.DocumentElement.InnerXml = Decrypt(xmlDoc.DocumentElement.InnerText);
				
				xmlDoc.Save(xmlFilePath);
			}
		}
	}
	
	// o/p == base64 string
	public static string Encrypt(string toEncrypt)
	{
		byte[] keyArray = UTF8Encoding.UTF8.GetBytes(key);
		byte[] toEncryptArray = UTF8Encoding.UTF8.GetBytes(toEncrypt);

		RijndaelManaged rDel = new RijndaelManaged ();
		rDel.Key = keyArray;
		// Decrypt must use the same key, mode and padding, or the round trip fails.
		rDel.Mode = CipherMode.ECB;
		rDel.Padding = PaddingMode.PKCS7;
		
		ICryptoTransform cTransform = rDel.CreateEncryptor();
		byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
		
		return Convert.ToBase64String(resultArray, 0, resultArray.Length);
	}
	
	// o/p == xml
	public static string Decrypt(string toDecrypt)
	{
		byte[] keyArray = UTF8Encoding.UTF8.GetBytes(key);
		byte[] toDecryptArray = Convert.FromBase64String(toDecrypt);
		
		RijndaelManaged rDel = new RijndaelManaged();
		rDel.Key = keyArray;
		rDel.Mode = CipherMode.ECB;
		rDel.Padding = PaddingMode.PKCS7;
		
		ICryptoTransform cTransform = rDel.CreateDecryptor();
		byte[] resultArray = cTransform.TransformFinalBlock(toDecryptArray, 0, toDecryptArray.Length);
		
		return UTF8Encoding.UTF8.GetString(resultArray);
	}
}
