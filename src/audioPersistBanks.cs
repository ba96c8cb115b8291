/*
 * Keeps one object per bank loader slot alive across scene loads. Start claims the slot indexed by
 * instanceType's enum value, and a later object that finds the slot held by another object
 * destroys itself.
 */
using UnityEngine;

public class audioPersistBanks : class_audiotools
{
  
    /*declaring variables*/
    public ELDATO.persistBankName instanceType;
    public static audioPersistBanks[] instance = new audioPersistBanks[1];
    void Reset()
    {
        instanceType = ELDATO.persistBankName.bankLoader0;
       
    }
    void Start ()
    {
        if (instance[(int)instanceType] != null && instance[(int)instanceType] != this)
        {
            Destroy(this.gameObject);
            return;
        }

        instance[(int)instanceType] = this;
        DontDestroyOnLoad(this.gameObject);
    }
	
 
	// Update is called once per frame
	void Update ()
    {
        
	}

}
