/*
 * Keeps every non-deleted profile found in the Profiles folder under Unity's persistent data path
 * in a dictionary keyed by profile name. Start builds that folder path, creates the folder if
 * needed and loads each XML file in it. New or copied profiles are only added to the dictionary,
 * and SaveProfile writes one named entry back to disk.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class ProfileManager : MonoBehaviour
{
    public Dictionary<string, PlayerProfile> availableProfiles;
    private string totalSavePath;
    public string savePath = "Profiles";

    void Start()
    {
        totalSavePath = Path.Combine(Application.persistentDataPath, savePath);
        print(totalSavePath);
        availableProfiles = new Dictionary<string, PlayerProfile>();
        if(!Directory.Exists(totalSavePath)) Directory.CreateDirectory(totalSavePath);
        LoadAllProfiles();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public List<string> GetAvailableProfiles()
    {
        // A new list is built from the keys, so callers can change it without touching the
        // dictionary.
        List<string> returnedList = new List<string>(availableProfiles.Keys);

        if(availableProfiles.Count == 0)
        {
            print("no profiles :(");
            List<string> empty = new List<string>();
            return empty;
        }

        return returnedList;
    }

    private void LoadAllProfiles()
    {
        //loads saved files from default profile path and organizes them into the dictionary
        string[] files = Directory.GetFiles(totalSavePath, "*.xml");

        foreach(var next in files)
        {
            // GetFiles returns full paths, and Path.Combine returns its second argument when that
            // is rooted, so next is used as is.
            var toAdd = PlayerProfile.Load(Path.Combine(totalSavePath, next));
            if(toAdd.deletedProfile) continue;
            // A later file with the same profileName replaces an earlier one; a null profileName
            // would make this indexer throw.
            availableProfiles[toAdd.profileName] = toAdd;
        }
    }

    public void SaveProfile(string ProfileName)
    {
        if(availableProfiles.ContainsKey(ProfileName))
        {
            string fileName = ProfileName + ".xml";
            print(" profile saved ");
            availableProfiles[ProfileName].Save(Path.Combine(totalSavePath, fileName));
        }
    }

    /// <summary>
    /// Writes directly into the persistent data path, not the Profiles subfolder the instance
    /// overload uses.
    /// </summary>
    public static void SaveProfile(PlayerProfile toSave)
    {
        string fileName = toSave.profileName + ".xml";
        print(" profile saved ");
        toSave.Save(Path.Combine(Application.persistentDataPath, fileName));
    }

    public PlayerProfile NewProfile(string name)
    {
        // Returns null when the name is taken, leaving the existing profile untouched; nothing is
        // written to disk until SaveProfile.
        if(availableProfiles.ContainsKey(name))
        {
            print("profile already exists");
            return null;
        }

        PlayerProfile newProfile = new PlayerProfile();
        newProfile.profileName = name;
        availableProfiles[name] = newProfile;
        return newProfile;
    }

    public PlayerProfile NewProfileCopy(string name, PlayerProfile profileCopy)
    {
        if(availableProfiles.ContainsKey(name))
        {
            print("profile already exists");
            return null;
        }

        print("profile copied");

        PlayerProfile newProfile = new PlayerProfile(profileCopy);
        newProfile.profileName = name;
        availableProfiles[name] = newProfile;
        return newProfile;
    }
}
