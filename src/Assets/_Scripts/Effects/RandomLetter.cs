/*
 * Each time the component is enabled, also in edit mode, sets the TextMesh text to a random entry
 * of letters. An empty array leaves the text unchanged.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(TextMesh))]
public class RandomLetter : MonoBehaviour
{
    private TextMesh textMesh;
    public string[] letters = new string[0];

    private void OnEnable()
    {
        if (textMesh == null)
        {
            textMesh = GetComponent<TextMesh>();
        }

        if (textMesh != null && !letters.isNullOrEmpty())
        {
            textMesh.text = letters.getRandomValue();
        }
    }
}
