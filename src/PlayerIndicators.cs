using UnityEngine;

/// <summary>
/// Marks whose object this is: one indicator per player slot, and only the user's is shown.
/// </summary>
public class PlayerIndicators : MonoBehaviour {

    public GameObject[] Indicators;

    public void SetUser(KOpController _user)
    {
        for (int i = 0; i < Indicators.Length; i++)
        {
            Indicators[i].SetActive(i == _user.playerIndex);
        }
    }
}
