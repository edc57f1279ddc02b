/*
 * Tracks health on a slider: Blood(20) removes 0.2 from its value. Each frame a value at or below
 * zero clears Win and timebool on ChengyuText. Instance is assigned in Start, not Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class Players : MonoBehaviour
{
    public Slider BloodSlider;
    public float Xue;

    public static Players Instance;

    public AudioSource source;


    void Start()
    {
        Instance = this;
    }


    void Update()
    {
        if (BloodSlider.value <= 0)
        {
            ChengyuText.Instance.Win = false;
            ChengyuText.Instance.timebool = false;
        }
    }

    public void Blood(int collision)
    {
        BloodSlider.value -= collision * 0.01f;
    }


    public void PlaySound()
    {
        Debug.Log("66666666666666666666666666666");
        source.playOnAwake = true;
        source.loop = false;
        source.Play();
    }

    public void StopSound()
    {
        source.Stop();
    }

}
