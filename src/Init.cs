/*
 * Spreads the building of a level over many frames behind a loading screen. Awake mutes audio and
 * freezes time, and Start shows the screen and prepares the first entry of prefabs. Each time an
 * unscaled delay runs out, Update clones one child of the current prefab under a scene parent with
 * the same name and gathers the clone's disabled mesh colliders. After the last prefab, the list
 * goes to the required EnableMeshCollider and this component destroys itself, so OnDestroy
 * restores time and volume.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(EnableMeshCollider))]
public class Init : MonoBehaviour {

    private static Init _instance;
    public static Init Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<Init>();
            }
            return _instance;
        }
    }

    public List<GameObject> prefabs;
    /// <summary>
    /// currentList gains the children of each prefab in turn and is never cleared, and
    /// currentPrefab is an array copy of it, rebuilt when each prefab starts.
    /// </summary>
    public Transform[] currentPrefab;
    public List<Transform> currentList;

    private int i;
    private int j;
    private float timer;

    private Text txt;
    public Text txt2;
    private Image fill;

    public GameObject loadingScreen;
    public Canvas canvas;

    private GameObject instLoading;

    public bool isNeedToDestroyCanvas;
    public bool isNeedToRestoreLight;

    private GameObject parent;
    private List<MeshCollider> meshCollider;
    private EnableMeshCollider enableMesh;
    public float timeDelay =1;

    public void Awake()
    {
        AudioListener.volume = 0;
        Time.timeScale = 0f;
  
    }

    public void Start()
    {
        instLoading = Instantiate(loadingScreen, canvas.transform.position, canvas.transform.rotation);
        instLoading.transform.parent = canvas.transform;
        instLoading.transform.localPosition = Vector3.zero;
        // The first Filled image becomes the progress bar, and the first two Text children become
        // the label and the counter.
        foreach (var item in instLoading.GetComponentsInChildren< Image >())
        {
            if (item.type == Image.Type.Filled)
            {
                fill = item;
                break;
            }
        }
        txt = instLoading.GetComponentsInChildren<Text>()[0];
        txt2 = instLoading.GetComponentsInChildren<Text>()[1];
        txt2.text = "(0 / " + prefabs.Count + ")";
        enableMesh = GetComponent<EnableMeshCollider>();
        meshCollider = new List<MeshCollider>();
        // The first clone waits three delays, and later ones wait one.
        timer = timeDelay * 3;
        // An object that already has the prefab's name is reused as the parent. It copies the
        // prefab root's position, rotation and scale, so clones placed by local transform keep
        // their layout.
        parent = GameObject.Find(prefabs[i].name);
        if (parent == null)
        {
            parent = new GameObject(prefabs[i].name);
        }
        foreach (Transform item in prefabs[i].transform)
        {
            currentList.Add(item);
        }
        parent.transform.position = prefabs[i].transform.position;
        parent.transform.rotation = prefabs[i].transform.rotation;
        parent.transform.localScale = prefabs[i].transform.localScale;
        currentPrefab = currentList.ToArray();
    }

    public void EnableMeshCollider(int i)
    {
        meshCollider[i].enabled = true;
    }

    private void Update()
    {
        // Time.timeScale is zero while loading, so only unscaled time advances the timer.
        timer -= Time.unscaledDeltaTime;
        if (timer < 0)
        {
            if (i < prefabs.Count)
            {
                
                txt2.text = "(" + i + " / " + prefabs.Count +")";

                if (j < currentPrefab.Length)
                {
                    // Entries left in the array from earlier prefabs fail this check and are
                    // skipped without resetting the timer, so the next frame moves on at once.
                    if (currentPrefab[j].parent == prefabs[i].transform)
                    {
                        var clone = Instantiate(currentPrefab[j].gameObject);
                        clone.transform.parent = parent.transform;
                        clone.transform.localPosition = currentPrefab[j].localPosition;
                        clone.transform.localRotation = currentPrefab[j].localRotation;
                        clone.transform.localScale = currentPrefab[j].localScale;
                        timer = timeDelay;
                        var colliders = clone.GetComponentsInChildren<MeshCollider>();
                        foreach (var item in colliders)
                        {
                            // Only colliders that arrive disabled are gathered, for
                            // EnableMeshCollider to turn on later.
                            if (item.enabled == false)
                            {
                                meshCollider.Add(item);
                            }
                        }
                    }
                    j += 1;
                }
                else
                {
                    j = 0;
                    i += 1;
                    if (i >= prefabs.Count)
                    {
                        instLoading.SetActive(false);
                        // EnableMeshCollider does nothing while its list is empty, so handing over
                        // the list starts it, and Destroy(this) then runs OnDestroy.
                        enableMesh.meshCollider = meshCollider;
                        Destroy(this);
                    }
                    else
                    {
                        parent = GameObject.Find(prefabs[i].name);
                        foreach (Transform item in prefabs[i].transform)
                        {
                            currentList.Add(item);
                        }
                        if (parent == null)
                        {
                            parent = new GameObject(prefabs[i].name);
                        }
                        parent.transform.position = prefabs[i].transform.position;
                        parent.transform.rotation = prefabs[i].transform.rotation;
                        parent.transform.localScale = prefabs[i].transform.localScale;

                        currentPrefab = currentList.ToArray();
                    }
                }
            }
            else
            {
                instLoading.SetActive(false);
                enableMesh.meshCollider = meshCollider;
                Destroy(this);
                Destroy(gameObject);
            }
        }
        // Progress is the index in the current array over all entries gathered so far, for example
        // j = 3 with 12 entries gives 0.25.
        fill.fillAmount = ((float)j / currentList.Count);
    }

    private void OnDestroy()
    {
        if (isNeedToDestroyCanvas)
        {
            Destroy(canvas.gameObject);
        }
        // Restoring these here undoes Awake whenever this component goes away.
        Time.timeScale = 1.0f;
        AudioListener.volume = 1f;
    }
}
