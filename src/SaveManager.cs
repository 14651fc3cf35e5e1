/*
 * Keeps one save object as JSON in a file under Application.persistentDataPath and hands each
 * loaded or freshly created object to PeristantManager. Awake loads at startup: an existing file
 * is deserialized into BatmanSaveData, while a missing file is first written from a default
 * instance. Save replaces SaveData with a new default when it is null or Overwrite is set, so
 * erasing and clearing both write defaults.
 */
using System.IO;
using UnityEngine;

public class SaveManager : Singleton<SaveManager> {
	#region Save Data
	public object SaveData;
	public static bool HasLoaded = false;
	private static System.Type SaveDataType = typeof( BatmanSaveData );
	private static string SaveDataFileName = "BM_SaveData";
    #endregion

    #region AllLevelData
    private string[] AllLevelNames = { "Docks_Mission_1_Base",
                                       "Docks_Mission_2_Base",
                                       "Docks_Mission_3_Base",
                                       "Docks_Mission_4_Base",
                                       "Museum_Mission_1_Base",
                                       "Museum_Mission_2_Base",
                                       "Museum_Mission_3_Base",
                                       "Museum_Mission_4_Base",
                                       "AM_Mission_1_Base",
                                       "AM_Mission_2_Base",
                                       "AM_Mission_3_Base",
                                       "AM_Mission_4_Base"
                                     };
    /// <summary>
    /// Returns the array itself, so a caller that changes an element changes it here too.
    /// </summary>
    public string[] GetAllLevelNames()
    {
        return AllLevelNames;
    }
    #endregion

    public static void OnNewGame() {
        Singleton<SaveManager>.Instance.EraseSaveData();
    }

    /// <summary>
    /// Nulling SaveData makes Save build and write a default object, which is then passed to
    /// PeristantManager.
    /// </summary>
    private void EraseSaveData() {
        SaveData = null;
        Save(false);
        Singleton<PeristantManager>.Instance.SetSaveData( SaveData );
	}

	private void Awake() {
		MakePersistent();
		Load();
	}


	public void Save(bool Overwrite = false) {
        if (SaveData == null || Overwrite) {
            SaveData = System.Activator.CreateInstance( SaveDataType );
        }

        string SerString = JsonUtility.ToJson( SaveData );
		string SaveDataFilePath = GetSaveDataPath();
		File.WriteAllText( SaveDataFilePath, SerString );
	}
	public void Load() {
		string SaveDataFilePath = GetSaveDataPath();
		if (File.Exists( SaveDataFilePath )) {
			string DeserString = File.ReadAllText( SaveDataFilePath );
			SaveData = JsonUtility.FromJson( DeserString, SaveDataType );
			Singleton<PeristantManager>.Instance.SetSaveData( SaveData );
		}
		else {
			// With SaveData still null at startup, Save writes a default file and sets SaveData
			// before it is passed on.
			Save();
			Singleton<PeristantManager>.Instance.SetSaveData( SaveData );
		}

		HasLoaded = true;
	}

	private string GetSaveDataPath() {
		return Application.persistentDataPath +  "/" + SaveDataFileName;
	}
    #region Testing Methods
    public void UnlockAllLevels()
    {
        for (int i = 0; i < AllLevelNames.Length; ++i)
        {
            Singleton<PeristantManager>.Instance.LevelFinished(AllLevelNames[i]);
        }
        // FindObjectsOfTypeAll also returns inactive objects, so hidden selectable UI objects are
        // found and activated too.
        SelectableUIObject[] SelectableObjects = (SelectableUIObject[])Resources.FindObjectsOfTypeAll(typeof(SelectableUIObject));
        for (int i = 0; i < SelectableObjects.Length; ++i)
        {
            SelectableObjects[i].gameObject.SetActive(true);
        }
        Load();
    }
    public void ClearSaveData()
    {
        // Save(true) writes a default object over the file, and Load then reads it back.
        Save(true);
        Load();
    }
    #endregion
}
