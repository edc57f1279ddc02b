/*
 * Handles clicks on one character button of a four-slot idiom puzzle, reading and writing puzzle
 * state held on ChengyuText.Instance. The first click lays the slots out through OnClickDate,
 * showing two characters of ChengText and putting this button's character into an open slot, and
 * the next click fills the remaining "_" slot. After each fill TextRight joins the slots into
 * TextRight1, which is compared with RightChengYu. A match starts the attack animation, sound and
 * a delayed effect while NewMonster is not empty, then ShowA scores, saves, resets the counters
 * and loads the next idiom; a mismatch clears the open slots and the click count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChooseCY : MonoBehaviour
{
    /// <summary>
    /// Character carried by this button, set through Date; it is what a click writes into the
    /// puzzle slots.
    /// </summary>
    public string StrText;//本次文本
    /// <summary>
    /// The four slot texts joined in order by TextRight; compared with RightChengYu to decide
    /// whether the answer is right.
    /// </summary>
    public string TextRight1;//选择文本
    public string ChengYuText;//成语文本

    private GameDate gameDate;//数据

    /// <summary>
    /// Assigned in Awake, so with several of these buttons in a scene it refers to whichever one
    /// woke last.
    /// </summary>
    public static ChooseCY Instance;

    private void Awake()
    {

        if (gameDate == null)
        {
            gameDate = new GameDate();
        }
        Instance = this;
        
    }

    public void Date(string str)
    {
        StrText = str;
    }
    public void OnClickBtn()
    {
        // A zero click count means the slots are not laid out yet: this click builds the layout
        // and places this character in the lower open slot, leaving the other open slot as "_".
        if (ChengyuText.Instance.OnClickNumber == 0)
        {
            OnClickDate(StrText, "_");
            ChengyuText.Instance.OnClickNumber++;
            return;
        }

        // Later clicks fill the first remaining "_" slot from the left, so slots fill in order; once
        // none is left the answer is being played out and the click does nothing.
        if (!ChengyuText.Instance.NewChneg.Exists(t => t.text == "_")) return;
        for (int i = 0; i < ChengyuText.Instance.NewChneg.Count; i++)
        {
            if (ChengyuText.Instance.NewChneg[i].text =="_")
            {
                ChengyuText.Instance.NewChneg[i].text = StrText;
                TextRight();
                break;
            }
        }

        // Checked after every fill, so the second character of a correct pair completes the match
        // here.
        if (TextRight1 == ChengyuText.Instance.RightChengYu)
        {
            // Animation, sound and the delayed effect need at least one monster left; ShowA runs
            // either way.
            if (ChengyuText.Instance.NewMonster.Count > 0)
            {
                ChengyuText.Instance.PlayerObj.GetComponent<HeroAnimator>().PlayerAnimator();
                //播放音频
                ChengyuText.Instance.PlayerObj.GetComponent<Players>().PlaySound();

                StartCoroutine(LaunchEffect());

            }
            
            StartCoroutine(ShowA());
            
            
            // Returning leaves OnClickNumber nonzero with every slot filled, so further clicks
            // stop at the "_" check until ShowA resets it.
            return;
        }
        else
        {
            // Wrong pair: OnClickDate rewrites the layout with both open slots as "_" and the
            // click count goes to zero, so the next click starts the layout again.
            OnClickDate("_", "_");
            ChengyuText.Instance.OnClickNumber = 0;
        }


    }


    IEnumerator LaunchEffect()
    {
        // Fires 0.4 seconds after a correct answer, well inside ShowA's 2-second wait, so the
        // effect comes before the puzzle is reset.
        yield return new WaitForSeconds(0.4f);
        ChengyuText.Instance.HeroEffect(true);
    }


    IEnumerator ShowA()
    {
       
        yield return new WaitForSeconds(2f);

        ChengyuText.Instance.PlayerObj.GetComponent<HeroAnimator>().StopPlayerAnimator();

        ChengyuText.Instance.DestroyBtnText();
        //添加金币至100整数
        ChengyuText.Instance.Score += 10;
        Debug.Log("====分数====="+ ChengyuText.Instance.Score);

        if (ChengyuText.Instance.Score % 100 == 0)
        {
            string goldText = ChengyuText.Instance.GlodText.text;//获取当前的金币
            // An empty gold label counts as zero; any other text that is not an integer makes
            // int.Parse throw, which ends the coroutine before anything below runs.
            if (goldText == "")
            {
                goldText = "0";
            }
            int glod = int.Parse(goldText);//处理为整数

            // The bonus grows with the current gold: 3 becomes 5, 4 becomes 8, 11 becomes 15 and
            // 12 becomes 18.
            if (glod < 4)
            {
                glod = glod + 2;
            }
            else if (4 <= glod && glod < 12)
            {
                glod = glod + 4;
            }
            else if (12 <= glod)
            {
                glod = glod + 6;
            }


            ChengyuText.Instance.SetDate(glod);


            // Stores the label's text as it stands after SetDate rather than the local glod value.
            PlayerPrefs.SetString("Glod", ChengyuText.Instance.GlodText.text);
        }

        //添加分数至100整未知时 怪物速度增加
        if (ChengyuText.Instance.Score % 100 == 0)
        {
            // Runs at the same multiples of 100 as the gold bonus, lowering MonsterTime by 2 each
            // time.
            ChengyuText.Instance.MonsterTime -= 2;
        }
        ChengyuText.Instance.SaveDate();

        // Counters are cleared before LoadTXT so the next idiom starts with a fresh layout and a
        // zero click count.
        ChengyuText.Instance.NewStr.Clear();
        ChengyuText.Instance.ChengNumber = 0;
        ChengyuText.Instance.OnClickNumber = 0;
        ChengyuText.Instance.Timer = 0;
        ChengyuText.Instance.TadNumber = 0;
        ChengyuText.Instance.LoadTXT();
        
        
    }

    /// <summary>
    /// Lays out the four slots: ChengNumber picks one shown slot and its Tips flag the second, and
    /// every shown slot k receives ChengText[k], written as an offset from ChengNumber. In every
    /// branch str1 goes to the lower open slot and str2 to the higher one. Example: ChengNumber 1
    /// with TipsNumber1 1 shows ChengText[1] and ChengText[3], puts str1 in slot 0 and str2 in slot
    /// 2. A ChengNumber outside 0 to 3 changes nothing.
    /// </summary>
    public void OnClickDate(string str1,string str2)
    {
        switch (ChengyuText.Instance.ChengNumber)
        {
            case 0:
                // The second shown slot is 1, 2 or 3 for TipsNumber 0, 1 or any other value.
                if (ChengyuText.Instance.TipsNumber == 0)
                {
                    ChengyuText.Instance.NewChneg[0].text = ChengyuText.Instance.ChengText[ChengyuText.Instance.ChengNumber].ToString();
                    ChengyuText.Instance.NewChneg[1].text = ChengyuText.Instance.ChengText[ChengyuText.Instance.ChengNumber+1].ToString();
                    ChengyuText.Instance.NewChneg[2].text = str1;
                    ChengyuText.Instance.NewChneg[3].text = str2;
                    
                }
                else if(ChengyuText.Instance.TipsNumber == 1)
                {
                    ChengyuText.Instance.NewChneg[0].text = ChengyuText.Instance.ChengText[ChengyuText.Instance.ChengNumber].ToString();
                    ChengyuText.Instance.NewChneg[2].text = ChengyuText.Instance.ChengText[ChengyuText.Instance.ChengNumber+2].ToString();
                    ChengyuText.Instance.NewChneg[1].text = str1;
                    ChengyuText.Instance.NewChneg[3].text = str2;
                }
                else 
                {
                    ChengyuText.Instance.NewChneg[0].text = ChengyuText.Instance.ChengText[ChengyuText.Instance.ChengNumber].ToString();
                    ChengyuText.Instance.NewChneg[3].text = ChengyuText.Instance.ChengText[ChengyuText.Instance.ChengNumber + 3].ToString();
                    ChengyuText.Instance.NewChneg[2].text = str2;
                    ChengyuText.Instance.NewChneg[1].text = str1;
                }
                // Each case ends with TextRight, so TextRight1 always matches the new layout,
                // including a reset to "_".
                TextRight();
                break;

            case 1:
                //排列组合1
                if (ChengyuText.Instance.TipsNumber1 == 0)
                {
                    ChengyuText.Instance.NewChneg[1].text = ChengyuText.Instance.ChengText[ChengyuText.Instance.ChengNumber].ToString();
                    ChengyuText.Instance.NewChneg[2].text = ChengyuText.Instance.ChengText[ChengyuText.Instance.ChengNumber + 1].ToString();
                    ChengyuText.Instance.NewChneg[0].text = str1;
                    ChengyuText.Instance.NewChneg[3].text = str2;
                    
                }
                else if (ChengyuText.Instance.TipsNumber1 == 1)
                {
                    ChengyuText.Instance.NewChneg[1].text = ChengyuText.Instance.ChengText[ChengyuText.Instance.ChengNumber].ToString();
                    ChengyuText.Instance.NewChneg[3].text = ChengyuText.Instance.ChengText[ChengyuText.Instance.ChengNumber + 2].ToString();
                    ChengyuText.Instance.NewChneg[2].text = str2;
                    ChengyuText.Instance.NewChneg[0].text = str1;
                }
                else
                {
                    ChengyuText.Instance.NewChneg[1].text = ChengyuText.Instance.ChengText[ChengyuText.Instance.ChengNumber].ToString();
                    ChengyuText.Instance.NewChneg[0].text = ChengyuText.Instance.ChengText[ChengyuText.Instance.ChengNumber - 1].ToString();
                    ChengyuText.Instance.NewChneg[2].text = str1;
                    ChengyuText.Instance.NewChneg[3].text = str2;
                }
                TextRight();
                break;

            case 2:
                // The second shown slot is 3, 1 or 0 for TipsNumber2 0, 1 or any other value.
                if (ChengyuText.Instance.TipsNumber2 == 0)
                {
                    ChengyuText.Instance.NewChneg[2].text = ChengyuText.Instance.ChengText[ChengyuText.Instance.ChengNumber].ToString();
                    ChengyuText.Instance.NewChneg[3].text = ChengyuText.Instance.ChengText[ChengyuText.Instance.ChengNumber + 1].ToString();
                    ChengyuText.Instance.NewChneg[0].text = str1;
                    ChengyuText.Instance.NewChneg[1].text = str2;
                    
                }
                else if (ChengyuText.Instance.TipsNumber2 == 1)
                {
                    ChengyuText.Instance.NewChneg[2].text = ChengyuText.Instance.ChengText[ChengyuText.Instance.ChengNumber].ToString();
                    ChengyuText.Instance.NewChneg[1].text = ChengyuText.Instance.ChengText[ChengyuText.Instance.ChengNumber - 1].ToString();
                    ChengyuText.Instance.NewChneg[3].text = str2;
                    ChengyuText.Instance.NewChneg[0].text = str1;
                }
                else
                {
                    ChengyuText.Instance.NewChneg[2].text = ChengyuText.Instance.ChengText[ChengyuText.Instance.ChengNumber].ToString();
                    ChengyuText.Instance.NewChneg[0].text = ChengyuText.Instance.ChengText[ChengyuText.Instance.ChengNumber - 2].ToString();
                    ChengyuText.Instance.NewChneg[1].text = str1;
                    ChengyuText.Instance.NewChneg[3].text = str2;
                }
                TextRight();
                break;
            case 3:
                // The second shown slot is 2, 0 or 1 for TipsNumber3 0, 1 or any other value.
                if (ChengyuText.Instance.TipsNumber3 == 0)
                {
                    ChengyuText.Instance.NewChneg[3].text = ChengyuText.Instance.ChengText[ChengyuText.Instance.ChengNumber].ToString();
                    ChengyuText.Instance.NewChneg[2].text = ChengyuText.Instance.ChengText[ChengyuText.Instance.ChengNumber - 1].ToString();
                    ChengyuText.Instance.NewChneg[0].text = str1;
                    ChengyuText.Instance.NewChneg[1].text = str2;
                }
                else if (ChengyuText.Instance.TipsNumber3== 1)
                {
                    ChengyuText.Instance.NewChneg[3].text = ChengyuText.Instance.ChengText[ChengyuText.Instance.ChengNumber].ToString();
                    ChengyuText.Instance.NewChneg[0].text = ChengyuText.Instance.ChengText[ChengyuText.Instance.ChengNumber - 3].ToString();
                    ChengyuText.Instance.NewChneg[2].text = str2;
                    ChengyuText.Instance.NewChneg[1].text = str1;
                }
                else
                {
                    ChengyuText.Instance.NewChneg[3].text = ChengyuText.Instance.ChengText[ChengyuText.Instance.ChengNumber].ToString();
                    ChengyuText.Instance.NewChneg[1].text = ChengyuText.Instance.ChengText[ChengyuText.Instance.ChengNumber - 2].ToString();
                    ChengyuText.Instance.NewChneg[0].text = str1;
                    ChengyuText.Instance.NewChneg[2].text = str2;
                }
                TextRight();
                break;
        }
    }

    //选择好的成语文本传值
    public void TextRight()
    {
        // Joins slots 0 to 3 with no separator, so four single characters give the four-character
        // string compared with RightChengYu.
        TextRight1 = ChengyuText.Instance.NewChneg[0].text + ChengyuText.Instance.NewChneg[1].text + ChengyuText.Instance.NewChneg[2].text + ChengyuText.Instance.NewChneg[3].text;
    }
}
