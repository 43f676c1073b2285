/*
 * Pairs the player data store with its GUI mirror. Writes go to both, while reads, loading, saving
 * and level statistics use the data store only.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public class PlayerDataConnector
{
    public NewPlayerData playerData;
    public NewPlayerDataGUI playerDataGUI;

    public PlayerDataConnector(NewPlayerData pData, NewPlayerDataGUI pDataGUI)
    {
        playerData = pData;
        playerDataGUI = pDataGUI;
    }

    /// <summary>
    /// Every write also updates the GUI copy, so texts registered through SetTextGUI can show the
    /// new value; passing save as true persists at once.
    /// </summary>
    public void SetInt(string name, int value, bool save = false)
    {
        playerData.SetInt(name, value);
        playerDataGUI.SetInt(name, value);
        if (save)
        {
            Save();
        }
    }

    public int GetInt(string name)
    {
        return playerData.GetInt(name);
    }

    public void SetTextGUI(string name, UnityEngine.UI.Text component)
    {
        playerDataGUI.AddText(name, component);
    }

    public void Load()
    {
        playerData.Load();
    }

    public void Save()
    {
        playerData.Save();
    }

    public void AddLevelStatistics(NewPlayerData.PlayerLevelStatistics statistics)
    {
        playerData.AddLevelStatistics(statistics);
    }

    public NewPlayerData.PlayerLevelStatistics GetLevelStatistics(int levelIndex)
    {
        return playerData.GetLevelStatistics(levelIndex);
    }

    public List<int> GetUnlockedItemIds()
    {
        return playerData.unlockedItemIds;
    }

    public bool ItemIsUnlocked(int id)
    {
        // Any exception, including a null item list, reports the item as locked.
        try
        {
            return playerData.unlockedItemIds.Contains(id);
        }
        catch { return false; }
    }
}
