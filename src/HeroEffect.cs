/*
 * Slides its object along local x by Speed per second each physics step; Move only records Tad.
 */
using UnityEngine;

public class HeroEffect : MonoBehaviour
{
    public int Tad;
    public float Speed;

    public void FixedUpdate()
    {
        transform.Translate(Time.deltaTime* Speed, 0, 0);
    }
    public void Move(int ID)
    {
        Tad = ID;
    }
}
