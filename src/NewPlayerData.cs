/*
 * Holds the saved player state: named ints, int lists, ten level records and the unlocked item
 * IDs. The constructor fills defaults. Load replaces the fields from a BinaryFormatter file, and
 * Save writes the whole object back to that file. A type binder limits which types Load will
 * rebuild.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

[Serializable]
public class NewPlayerData {	
    //Ints
    public Dictionary<string, int> ints;

    //Int lists
    public Dictionary<string, List<int>>  intLists;

    //Level statistics
    public List<PlayerLevelStatistics> levelStatistics;

    public List<int> unlockedItemIds;

    public NewPlayerData() {
        //Instantiate variables
        //Ints
        ints = new Dictionary<string, int>();
        //Int lists
        intLists = new Dictionary<string, List<int>>();
        //Level statistics
        levelStatistics = new List<PlayerLevelStatistics>();

        // A new profile always gets ten empty level records and items 0, 1 and 2 unlocked, so
        // "unlockedItemCount" starts at 3.
        unlockedItemIds = new List<int>();
        for(int i=0, len=10;i<len; i++) {
            AddLevelStatistics(new PlayerLevelStatistics());
        }

        unlockedItemIds.Add(0);
        unlockedItemIds.Add(1);
        unlockedItemIds.Add(2);

        //Set default values
        SetInt("unlockedItemCount", unlockedItemIds.Count);

        SetInt("Points", 0);   //Current player points

        //sound is on
        SetInt("soundOn", 1);
        SetInt("musicOn", 1);
        SetInt("noAds", 0);
    }

	//Load
	public bool Load() {
        try {
            string destination = GameManager.applicationDirectory + "/" + GameManager.playerDataFile;
            Debug.Log(destination);
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Binder = new PlayerDataBinder();
            // A missing file is replaced by one holding the current values, which are the defaults
            // on a fresh instance, and false is returned.
            if (!File.Exists(destination)) {
                Save();
                return false;
            }
            using FileStream file = File.Open(destination, FileMode.Open);

            //Retrieve object
            NewPlayerData data = formatter.Deserialize(file) as NewPlayerData;

            //Ints
            ints = data.ints;

            //Int lists
            intLists = data.intLists;

            // Saved level statistics are used only when there are exactly ten of them. Otherwise
            // the ten defaults remain.
            if (data.levelStatistics != null && data.levelStatistics.Count == 10) {
                levelStatistics = data.levelStatistics;
            }

            unlockedItemIds = data.unlockedItemIds;

            return true;
        }catch(FileNotFoundException) {
            Save();
        }
        return false;
	}

	//Save
	public void Save() {
        // File.Create replaces any existing file. The binder is not needed here because it only
        // affects deserialization.
        string destination = GameManager.applicationDirectory + "/" + GameManager.playerDataFile;
        BinaryFormatter formatter = new BinaryFormatter();
        FileStream file = File.Create(destination);
        formatter.Serialize(file, this);
        file.Close();
    }

	//Set int
	public void SetInt(string name, int value) {
		ints[name] = value;
	}

	//Get int
	public int GetInt(string name) {
        // A missing name returns 0 instead of throwing.
        try {
            return ints[name];
        }catch {
            return 0;
        }
	}

	//Add level statistics
	public void AddLevelStatistics(PlayerLevelStatistics statistics) {
		levelStatistics.Add(statistics);
	}

	//Get level statistics
	public PlayerLevelStatistics GetLevelStatistics(int levelIndex) {
        // An index outside 0 to 9 returns null.
        try {
            return levelStatistics[levelIndex];
        }catch {
            return null;
        }
	}

	[Serializable]
	public class PlayerLevelStatistics {
		public string name;
		public bool played;
		public int starCount;
		public int bestScore;
	}

    //Only lets the saved player data types be read back
    private sealed class PlayerDataBinder : SerializationBinder {
        /// <summary>
        /// The type is resolved from the names stored in the file, and an exception is thrown
        /// unless IsAllowed accepts it.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName) {
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (type == null || !IsAllowed(type)) {
                throw new SerializationException("Unexpected type in player data: " + typeName);
            }
            return type;
        }

        /// <summary>
        /// This accepts the two player data types, primitives, strings, arrays of accepted types,
        /// and types from System.Collections.Generic in the core library whose generic arguments
        /// are all accepted. For example, Dictionary&lt;string, List&lt;int&gt;&gt; passes by
        /// checking string, then List&lt;int&gt;, then int.
        /// </summary>
        private static bool IsAllowed(Type type) {
            if (type.IsArray) return IsAllowed(type.GetElementType());
            if (type == typeof(NewPlayerData) || type == typeof(PlayerLevelStatistics) || type.IsPrimitive || type == typeof(string)) return true;
            if (type.Namespace != "System.Collections.Generic" || type.Assembly != typeof(object).Assembly) return false;
            foreach (Type argument in type.GetGenericArguments()) {
                if (!IsAllowed(argument)) return false;
            }
            return true;
        }
    }
}
