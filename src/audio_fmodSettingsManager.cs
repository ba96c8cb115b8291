using UnityEngine;

public class audio_fmodSettingsManager : class_audiotools
{
    //uses data set by settings to dictate audio setting volume

    static audio_fmodSettingsManager instance = null;

    public SettingsHolder curSettings;

    void Start()
    {
        //check if a manager already exists
        if (instance != null && instance != this)
        {
            //destroy object if overlapping
            

            Destroy(this.gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(this.gameObject);

        // Requires an object named GlobalData with a GlobalData component in the first scene this
        // loads in.
        curSettings = GameObject.Find("GlobalData").GetComponent<GlobalData>().currentSettings;

        // Pushes the stored levels into FMOD. Each update method also writes the same value back
        // into curSettings.
        updateMaster(curSettings.Master);
        updateMusic(curSettings.Music);
        updateSFX(curSettings.SFX);
        updateVO(curSettings.Voice);

        

    }

    private void retrieveSettings()
    {
        if (curSettings == null)
        {
            // Lets the update methods work when they are called before Start has filled
            // curSettings.
            curSettings = FindObjectOfType<GlobalData>().currentSettings;
        }
    }

    public void updateMaster(float _val)
    {
        retrieveSettings();
        // Master goes to the root bus; the other levels go through VCAs.
        FMODUnity.RuntimeManager.GetBus("bus:/").setVolume(_val);

        curSettings.Master = _val;
    }

    public void updateMusic(float _val)
    {
        retrieveSettings();
        updateBusVolume(_val, ELDATO.audioBus.music);

        curSettings.Music = _val;
    }
    public void updateSFX(float _val)
    {
        retrieveSettings();
        updateBusVolume(_val, ELDATO.audioBus.sfx);

        curSettings.SFX = _val;
    }
    public void updateVO(float _val)
    {
        retrieveSettings();
        updateBusVolume(_val, ELDATO.audioBus.vo);

        curSettings.Voice = _val;
    }


    //grabs VCA parent ie audio bus type
    public void updateBusVolume(float _val, ELDATO.audioBus _bus)
    {
        FMODUnity.RuntimeManager.GetVCA(getBusName(_bus)).setVolume(_val);
    }

    //changes from enum to string name of FMOD VCA parent
    string getBusName(ELDATO.audioBus _name)
    {
        switch(_name)
        {
            case ELDATO.audioBus.music: return "vca:/mus";
                case ELDATO.audioBus.sfx: return "vca:/sfx";
                case ELDATO.audioBus.vo: return "vca:/vo";
        }

        // Unmapped values give null, so a new audioBus member needs a case here.
        return null;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
