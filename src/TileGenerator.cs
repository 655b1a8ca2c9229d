using UnityEngine;

/// <summary>
/// Keeps a chain of tiles as its children, oldest first: new tiles join the end of the chain and
/// the oldest are removed.
/// </summary>
public class TileGenerator : MonoBehaviour
{
    public static TileGenerator instance;
    public GameObject[] tilePrefabs;

    void Start()
    {
        instance = this;
    }

    /// <summary>
    /// Each new tile is turned to the last tile's EndDummy and moved so its StartDummy sits on it;
    /// the first tile starts at the generator's own place.
    /// </summary>
    public void Generate(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Tile last = transform.childCount > 0 ? transform.GetChild(transform.childCount - 1).GetComponent<Tile>() : null;
            Transform end = last != null ? last.EndDummy.transform : transform;
            Tile tile = Instantiate(tilePrefabs[Random.Range(0, tilePrefabs.Length)], transform).GetComponent<Tile>();
            tile.transform.rotation = end.rotation;
            tile.transform.position += end.position - tile.StartDummy.transform.position;
        }
    }

    public void Delete(int count)
    {
        for (int i = 0; i < count && i < transform.childCount; i++)
        {
            Destroy(transform.GetChild(i).gameObject);
        }
    }
}
