/*
 * Hides its own GameObject three seconds after Start, using a coroutine that waits and then
 * deactivates it.
 */
using System.Collections;
using UnityEngine;

public class FCmController : MonoBehaviour
{
    // Use this for initialization
    private void Start()
    {
        StartCoroutine(closeFcmImage());
    }

    private IEnumerator closeFcmImage()
    {
        yield return new WaitForSeconds(3);
        gameObject.SetActive(false);
    }
}
