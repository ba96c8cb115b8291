/*
 * Loads each character's subtitle lines from an XML asset and shows the newest spoken lines in a
 * UI Text. AddtoQueue queues a formatted line with a zero timer, Update ages the timers and drops
 * the oldest past MaxDisplayTime, and each change rebuilds the text. The queue and displayTimes
 * stay parallel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.IO;

public class KOSubSystem : MonoBehaviour {

	public bool DisplaySubtitles;
	bool Display;
	public Text DisplayText;

	public TextAsset xmlSubsFile;

	public float MaxDisplayTime;

	Queue<string> displaySubs;
	/// <summary>
	/// Outer index is a character's position in the XML; inner index is the position of the line
	/// element under that character.
	/// </summary>
	List<List<string>> loadedSubs;
	List<string> characterMap;
	List<float> displayTimes;

	// Use this for initialization
	void Start () {
		displaySubs = new Queue<string> ();
		loadedSubs = new List<List<string>> ();
		characterMap = new List<string> ();
		displayTimes = new List<float> ();

		LoadSubs (xmlSubsFile.text);

		DisplaySubtitles = GameObject.Find ("GlobalData").GetComponent<GlobalData> ().currentSettings.subs;
		DisplayText.text = ":p";
	}
	
	// Update is called once per frame
	void Update () {
		// While subtitles are off, timers stay frozen, and audio_playerVOManager queues no lines.
		if (!DisplaySubtitles) 
			return;
		
		if (displaySubs.Count > 0)
			Display = true;
		else
			Display = false;

		if (Display) {
			for(int i = 0; i< displayTimes.Count; i++)
				displayTimes[i] += Time.deltaTime;
				
			// Only the head is checked each frame; lines are queued in order, so it always expires
			// first.
			if(displayTimes[0] > MaxDisplayTime){
				displaySubs.Dequeue ();
				displayTimes.RemoveAt (0);
				DisplayOnScreen ();
			}
		}
	}

	public void AddtoQueue(PlayerCharacter character, VO_Line line){

		// At most three lines show; queuing a fourth drops the oldest line and its timer first.
		if (displaySubs.Count >= 3) {
			displaySubs.Dequeue();
			displayTimes.RemoveAt (0);
		}
		// Character values start at 1, so value 1 selects the first character element; the line
		// value indexes that character's child elements in document order.
		displaySubs.Enqueue(characterMap[(int)character - 1] + ": " + loadedSubs[(int)character - 1][(int)line]);
		displayTimes.Add (0f);
		DisplayOnScreen ();
	}

	void DisplayOnScreen(){

		List<string> subsList = new List<string> (displaySubs);

		DisplayText.text = string.Empty;

		for (int i = 0; i< subsList.Count; i++) {
			DisplayText.text += subsList [i] + "\n";
		}
	}

	void LoadSubs(string xmlstring){

		XmlDocument xmldoc = new XmlDocument();
		xmldoc.Load(new StringReader(xmlstring));

		XmlNodeList nodes = xmldoc.SelectNodes("//language/character");
		int x = 0;
		foreach(XmlNode node in nodes)
		{
			XmlNode currentNode = node.FirstChild;
			loadedSubs.Add (new List<string>());
			characterMap.Add (node.Attributes["name"].Value);

			while(currentNode != null)
			{
				loadedSubs[x].Add (currentNode.InnerXml);
				currentNode = currentNode.NextSibling;
			}
			x++;
		}
	}
}
