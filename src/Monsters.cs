/*
 * Drives a monster that walks forward along local z at Speed while it is at least 15 units from
 * InitilaPosition. Once it comes closer, it adds one to MonsterActiveNumber, switches to the
 * attack animation and clears CanMove, so that branch runs only once. Skip then turns on the sound
 * loop in Update, which replays the clip every 1.6 seconds, and activates Effect after 1.1
 * seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class Monsters : MonoBehaviour
{
    public Vector3 InitilaPosition;
    public int Tab;
    public float distance;//计算和远点的距离

    public float Speed;//怪物的运动速度

    public GameObject Effect;//特效 

    public int MonsterNumber;

    public bool CanMove = true;//控制怪物移动开关

    public Animator animator;//怪物的动画

    public AudioSource source;

    bool IsPlay;
    float time;
    void FixedUpdate()
    {
        if (CanMove == true)//移动则进入移动
        {
            distance = (transform.position - InitilaPosition).magnitude;
            if (distance >= 15f)
            {
                    animator.SetBool("Run", true);//运动动画
                    this.transform.Translate(0, 0, Time.deltaTime * Speed);
            }
            else
            {

                ChengyuText.Instance.MonsterActiveNumber++;
                animator.SetBool("Attack", true);//攻击动画
                StartCoroutine(Skip());//启动携程 跳出循环

                CanMove = false;
            }
        }

    }


    private void Update()
    {
        if(IsPlay==true)
        {
            time += Time.deltaTime;
            if (time >= 1.6f)
            {
                PlaySound();
                time = 0;
            }
        }
    }



    IEnumerator Skip()
    {
        IsPlay = true;
        yield return new WaitForSeconds(1.1f);
        Effect.SetActive(true);
        

    }


    public void PlaySound()
    {
        source.playOnAwake = true;
        source.loop = false;
        source.Play();
    }

    public void StopSound()
    {
        source.Stop();
    }
}
