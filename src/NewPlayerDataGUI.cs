/*
 * Keeps UI Text components grouped under a stat name and writes a number into all of them when
 * that stat changes.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine.UI;

public class NewPlayerDataGUI {
	//Ints
	public Dictionary<string, List<Text>>  intTexts;

	public NewPlayerDataGUI() {
		//Instantiate variables
		//Ints
		intTexts = new Dictionary<string, List<Text>>();
	}

	//Set int
	public void SetInt(string name, int value) {
		// Names that have no registered texts are ignored.
		if(intTexts.ContainsKey(name)) {
            List<Text> texts = intTexts[name];
            foreach(Text textComponent in texts) {
                textComponent.text = string.Empty + value;
            }
        }
	}

    public void AddText(string name, Text component) {
        if (!intTexts.ContainsKey(name)) {
            intTexts[name] = new List<Text>();
        }
        // The same Text is never added twice under one name, so repeated registration does not
        // cause duplicate updates.
        if(!intTexts[name].Contains(component))
            intTexts[name].Add(component);
    }
}
