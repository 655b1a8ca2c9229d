using UnityEngine;

/// <summary>
/// Marks the start and end points of a tile through StartDummy and EndDummy.
/// </summary>
public class Tile : MonoBehaviour {
    public GameObject StartDummy;
    public GameObject EndDummy;

    // Использовать для инициализации
    void Start()
    {

    }

    // Обновлять по кадру
    void Update()
    {

    }
}
