/*
 * Stores each button's starting position, then stretches its x coordinate by the ratio of the
 * screen aspect to the design aspect w/h. On a 16:9 screen with a 4:3 design, x is scaled by about
 * 1.333. Each resize starts from the stored positions, so pressing U again does not compound the
 * scaling.
 */
using UnityEngine;

public class Resizer : MonoBehaviour
{
    public GameObject[] btn;

    private Vector3[] vbtn;
    private float cw, ch, ck;

    public float w = 4f;
    public float h = 3f;

    private float k = 1f;

    public void ResizeGUI()
    {
        k = w / h;
        cw = Screen.width;
        ch = Screen.height;
        ck = (cw / ch);

        for (int i = 0; i < btn.Length; i ++)
            btn[i].transform.position = new Vector3(vbtn[i].x * ck / k, vbtn[i].y, vbtn[i].z);
    }

    public void Awake()
    {
        vbtn = new Vector3[btn.Length];

        for (int i = 0; i < btn.Length; i ++)
            vbtn[i] = btn[i].transform.position;

        ResizeGUI();
    }

    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.U))
            ResizeGUI();
    }
}
