/*
 * Spawns NumberOfNPC yellow "@" labels at the world origin when the scene starts. SpawnType 0
 * creates TextMesh Pro objects, and any other value creates legacy TextMesh objects drawn with
 * TheFont; both use font size 96 and centred alignment.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;


namespace TMPro.Examples
{
    public class Benchmark03 : MonoBehaviour
    {

        public int SpawnType;
        public int NumberOfNPC = 12;
        public Font TheFont;

        void Awake()
        {
        }


        // Use this for initialization
        void Start()
        {

            for (int i = 0; i < NumberOfNPC; i++)
            {
                // The same SpawnType is read on each pass, so every spawned label is of one kind.
                if (SpawnType == 0)
                {
                    GameObject go = new GameObject();
                    // Every label is placed at the origin, so they all overlap.
                    go.transform.position = new Vector3(0, 0, 0);

                    TextMeshPro textMeshPro = go.AddComponent<TextMeshPro>();

                    textMeshPro.alignment = TextAlignmentOptions.Center;
                    textMeshPro.fontSize = 96;
                    textMeshPro.text = "@";
                    textMeshPro.color = new Color32(255, 255, 0, 255);
                }
                else
                {
                    var go = new GameObject();
                    go.transform.position = new Vector3(0, 0, 0);

                    TextMesh textMesh = go.AddComponent<TextMesh>();
                    // The renderer must use the font's own material for the glyphs to draw;
                    // TheFont must be assigned or this line throws.
                    textMesh.GetComponent<Renderer>().sharedMaterial = TheFont.material;
                    textMesh.font = TheFont;
                    textMesh.anchor = TextAnchor.MiddleCenter;
                    textMesh.fontSize = 96;
                    textMesh.text = "@";
                    textMesh.color = new Color32(255, 255, 0, 255);
                }
            }
        }

    }
}
