/*
 * Briefly emphasises a label: MakeBolder sets bold, and a coroutine returns it to Normal after 0.2
 * seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class TextBolder : MonoBehaviour
{
    public TextMeshProUGUI Text;
    public void MakeBolder()
    {
        Text.fontStyle = FontStyles.Bold;
        StartCoroutine("Fade");
    }
    IEnumerator Fade()
    {
        yield return new WaitForSeconds(0.2f);
        Text.fontStyle = FontStyles.Normal;

    }
}
