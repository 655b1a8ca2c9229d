using UnityEngine;

/// <summary>
/// Empty behaviour with an empty constructor.
/// </summary>
public class LANRIDORMenu : MonoBehaviour {

    
    public LANRIDORMenu()
    {
    }

}
