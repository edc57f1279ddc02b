/*
 * Runs one screen of a Unity puzzle game: the player fills two blanked characters of an entry from
 * a comma-separated text asset while monsters advance on the player object. The start button sets
 * a one-shot flag, and Update then calls LoadTXT, which fills four slots and spawns shuffled
 * character buttons, and CloneMonster. After that, Timer releases another monster every
 * MonsterTime seconds. NewMonster holds the released monster indexes, and its smallest entry is
 * the target for the player's facing, HeroEffect and DestroyMonster. Pause and mute state live in
 * the sprite names of StopBtn and SoundBtn, and the best score and gold text live in PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Threading;
using System.Net.Sockets;
using System;

public class ChengyuText : MonoBehaviour
{
    public Text ScoreText;
    /// <summary>
    /// SaveDate overwrites this from ScoreText and CountNumber draws it as digit sprites. LoadTXT
    /// compares it with 100 to decide which blank layouts are possible.
    /// </summary>
    public int Score = 0;
    /// <summary>
    /// The four character slots of the current entry. LoadTXT addresses them as indexes 0 to 3, so
    /// the list needs at least four Text entries.
    /// </summary>
    public List<Text> NewChneg;
    public Text ChengYuText;
    public string[] SentiWords;
    public GridLayoutGroup BtnText;
    public Text TimeText;
    /// <summary>
    /// Seconds since the last monster release. Update advances it only while timebool is true and
    /// sets it back to 0 each time it reaches MonsterTime.
    /// </summary>
    public float Timer = 0;
    public int Number;
    /// <summary>
    /// One to Four hold, for slots 0 to 3, the ChengText index of the character shown there. A
    /// blank slot holds 99 if it is the left one of the two blanks and 100 if it is the right one.
    /// Example: blanks in slots 1 and 3 give Two = 99 and Four = 100.
    /// </summary>
    public int One;
    public int Two;
    public int Three;
    public int Four;
    public string RightText;
    /// <summary>
    /// Characters offered as buttons. LoadTXT appends the two hidden characters first and the
    /// characters of neighbouring entries after them, then drops duplicates and shuffles. Only
    /// EmptyDate and the OkBtn branch clear it, so it must be empty before LoadTXT runs.
    /// </summary>
    public List<string> NewStr = new List<string>();
    public char[] ChengText;
    public GameObject ImageStar;
    public GameObject StartPanel;
    public char[] BtnT1;
    public char[] BtnT2;
    public char[] BtnT3;
    public char[] BtnT4;
    public char[] BtnT5;
    public int OnClickNumber;
    /// <summary>
    /// Index in ChengText of the visible character that LoadTXT's switch builds the layout around.
    /// </summary>
    public int ChengNumber;
    public int TipsNumber;
    public int TipsNumber1;
    public int TipsNumber2;
    public int TipsNumber3;
    int random;
    /// <summary>
    /// While true, Update runs the round. While false and the game view is shown, Update clears the
    /// monsters and offers the revive panel or the ad prompt.
    /// </summary>
    public bool Win = true;
    public string RightChengYu;
    public List<string> NewChengYu = new List<string>();
    /// <summary>
    /// StartGameBtn sets this, and Update clears it right after the first LoadTXT and CloneMonster,
    /// so the opening puzzle is built once per start.
    /// </summary>
    bool ChengYuBool;
    /// <summary>
    /// Gates Timer in Update. BackBtn, the pause branch of StopBtn and Skip clear it; NoBtn, OkBtn,
    /// the resume branch and NewGame set it.
    /// </summary>
    public bool timebool = true;
    public GameObject backPanel;
    float time;
    public Text GlodText;
    public GameObject AdvertisementText;
    public GameObject BuyPanel;
    public GameObject ShoingPanel;
    /// <summary>
    /// Seconds between monster releases. With the default 8 and timebool true, a new monster comes
    /// every 8 seconds of unpaused play.
    /// </summary>
    public float MonsterTime = 8;
    public GameObject PlayerObj;
    public GameObject Can;
    public GameObject ResurfencePanel;
    public GameObject SetPanel;
    public GameObject StopBtn;
    public GameObject SoundBtn;
    public AudioSource Sound;
    public Slider SoundSlider;
    public int MonsterTab;
    int RandomNumberStart;
    int RandomNumberEnd;
    public int TadNumber = 1;
    public List<Image> ScoreImage = new List<Image>();
    public List<Image> GlodImage = new List<Image>();
    public List<Image> QImage = new List<Image>();
    /// <summary>
    /// Monster indexes are shared by Vec, RNumber, NewMonster and NewEffect, so Effects must list
    /// one effect per monster in the same order.
    /// </summary>
    public List<GameObject> Monster = new List<GameObject>();
    public int MonsterActiveNumber;
    /// <summary>
    /// Indexes into Monster of the monsters currently released. ShowMonster appends to it,
    /// DestroyMonster removes from it and HeroEffect(false) empties it.
    /// </summary>
    public List<int> NewMonster = new List<int>();
    /// <summary>
    /// LoadTXT appends the entry it records on every call, and EmptyDate clears the list.
    /// </summary>
    public List<string> SaveChengYu = new List<string>();
    public List<Vector3> Vec = new List<Vector3>();
    /// <summary>
    /// Pool of monster indexes not yet released in the current pass. Start fills it, and
    /// CloneMonster refills it when it runs empty.
    /// </summary>
    public List<int> RNumber = new List<int>();
    public List<GameObject> Effects = new List<GameObject>();
    /// <summary>
    /// Effects keyed by their list position, built in Start and looked up with a monster index.
    /// </summary>
    public Dictionary<int, GameObject> NewEffect = new Dictionary<int, GameObject>();
    /// <summary>
    /// Speeds saved by StopAttack(true), one per NewMonster position; StopAttack(false) reads them
    /// back and clears the list.
    /// </summary>
    public List<float> Speed = new List<float>();
    public static ChengyuText Instance;
    Quaternion targetAngles;
    /// <summary>
    /// Attack time accumulated in Update, which drives the on/off cycle of the hero's Hit
    /// animation.
    /// </summary>
    float StopTime = 0;
    /// <summary>
    /// Seconds the game view has been shown, capped just past 150. From 150 on, losing shows the ad
    /// prompt instead of the revive panel.
    /// </summary>
    public float PublicTime = 0;
    int PublicNot;
    int N;
    int t;
    /// <summary>
    /// Publishes this component through the static Instance and fills the gold label from the
    /// stored "Glod" string.
    /// </summary>
    void Awake()
    {
        Instance = this;
        GlodText.text = PlayerPrefs.GetString("Glod");
    }
    // Start is called before the first frame update
    void Start()
    {
        // Keys NewEffect by position, so effect i belongs to monster i.
        for (int i = 0; i < Effects.Count; i++)
        {
            NewEffect.Add(i, Effects[i]);
        }
        // Records every monster's start position for DestroyMonster to return it to, and fills the
        // release pool with 0 to Monster.Count - 1.
        for (int i = 0; i < Monster.Count; i++)
        {
            Vec.Add(Monster[i].transform.position);
            RNumber.Add(i);
        }

    }


    /// <summary>
    /// Dispatches on the clicked button's GameObject name; a name that matches no branch does
    /// nothing.
    /// </summary>
    public void OnClickBtn(Button button)
    {
        // Only sets flags and panels here. Update creates the first puzzle and monster on its next
        // frame, through ChengYuBool.
        if (button.name == "StartGameBtn")
        {
            Win = true;
            ChengYuBool = true;
            ImageStar.SetActive(true);
            StartPanel.SetActive(false);
        }
        else
        {
            if (button.name == "SoundBtn")
            {
                // While the StopBtn sprite is "ting", sound clicks are ignored. Otherwise the
                // SoundBtn sprite name holds the sound state: "shengkai" sets the player and
                // released monsters to volume 0 and swaps to "shengguan", and "shengguan" sets
                // them back to 0.7. Renaming those sprite assets would stop the toggle.
                if (StopBtn.gameObject.GetComponent<Image>().sprite.name != "ting")
                {
                    if (button.gameObject.GetComponent<Image>().sprite.name == "shengkai")
                    {
                        for (int i = 0; i < NewMonster.Count; i++)
                        {
                            Monster[NewMonster[i]].GetComponent<Monsters>().source.volume = 0;
                        }
                        PlayerObj.GetComponent<Players>().source.volume = 0;
                        button.gameObject.GetComponent<Image>().sprite = Resources.Load("Icon/shengguan", typeof(Sprite)) as Sprite;
                    }
                    else if (button.gameObject.GetComponent<Image>().sprite.name == "shengguan")
                    {
                        for (int i = 0; i < NewMonster.Count; i++)
                        {
                            Monster[NewMonster[i]].GetComponent<Monsters>().source.volume = 0.7f;
                        }
                        PlayerObj.GetComponent<Players>().source.volume = 0.7f;
                        button.gameObject.GetComponent<Image>().sprite = Resources.Load("Icon/shengkai", typeof(Sprite)) as Sprite;
                    }
                }
            }
            else if (button.name == "StopBtn")
            {
                // Sprite "ting" marks the paused state, so this branch resumes. Volumes return to
                // 0.7 unless sound is off, Timer runs again and StopAttack(false) restores the
                // saved speeds before the sprite switches to "kai".
                if (button.gameObject.GetComponent<Image>().sprite.name == "ting")
                {
                    if (SoundBtn.gameObject.GetComponent<Image>().sprite.name != "shengguan")
                    {
                        for (int i = 0; i < NewMonster.Count; i++)
                        {
                            Monster[NewMonster[i]].GetComponent<Monsters>().source.volume = 0.7f;
                        }
                        PlayerObj.GetComponent<Players>().source.volume = 0.7f;
                    }
                    timebool = true;
                    StopAttack(false);
                    button.gameObject.GetComponent<Image>().sprite = Resources.Load("Icon/kai", typeof(Sprite)) as Sprite;

                }

                else if (button.gameObject.GetComponent<Image>().sprite.name == "kai")
                {
                    // Pause branch: mutes unless sound is already off, clears Hit, stops Timer and
                    // freezes monsters with StopAttack(true). It then shows "ting", which Update
                    // also checks to skip attack damage.
                    if (SoundBtn.gameObject.GetComponent<Image>().sprite.name != "shengguan")
                    {
                        for (int i = 0; i < NewMonster.Count; i++)
                        {
                            Monster[NewMonster[i]].GetComponent<Monsters>().source.volume = 0;
                        }
                        PlayerObj.GetComponent<Players>().source.volume = 0;
                    }


                    PlayerObj.GetComponent<HeroAnimator>().animator.SetBool("Hit", false);
                    timebool = false;
                    StopAttack(true);
                    button.gameObject.GetComponent<Image>().sprite = Resources.Load("Icon/ting", typeof(Sprite)) as Sprite;

                }
            }
            else if (button.name == "ShopBtn")
            {
                ShoingPanel.SetActive(true);

            }
            else if (button.name == "SetBtn")
            {
                SetPanel.SetActive(true);
            }

            else if (button.name == "BackBtn")
            {

                timebool = false;
                backPanel.SetActive(true);
            }
            else if (button.name == "OkBtn")
            {
                // Leaves the game. SaveDate stores the score before the buttons and lists are
                // cleared, and then every Monsters object under Can is destroyed.
                SaveDate();
                DestroyBtnText();
                timebool = true;
                PlayerObj.SetActive(false);
                ImageStar.SetActive(false);
                StartPanel.SetActive(true);
                backPanel.SetActive(false);
                NewStr.Clear();
                ChengNumber = 0;
                OnClickNumber = 0;
                foreach (Monsters item in Can.GetComponentsInChildren<Monsters>())
                {
                    Destroy(item.gameObject);
                }
            }

            else if (button.name == "NoBtn")
            {
                timebool = true;
                backPanel.SetActive(false);
            }
        }

    }
    //读取文件
    TextAsset ta;
    /// <summary>
    /// Builds one puzzle. It reads the comma-separated list, draws an entry and fills the four
    /// slots with two characters and two blanks. It then collects candidate characters from the
    /// blanks and neighbouring entries and spawns one button per distinct character. It appends to
    /// NewStr and to the button grid, so callers clear both first, as NewGame does through
    /// EmptyDate.
    /// </summary>
    public void LoadTXT()
    {
        // The choice depends on the stored best score, not the current Score: above 200 the
        // "sensitive" asset is read.
        if (PlayerPrefs.GetInt("Score") > 200)
        {
            ta = Resources.Load("sensitive") as TextAsset;
        }
        else
        {
            ta = Resources.Load("chengyu") as TextAsset;
        }
        SentiWords = ta.text.Split(',');
        // Random.Range with ints excludes its upper bound, so Number runs from 5 to Length - 3.
        // With 100 entries that is 5 to 97, which keeps Number + 1 inside the array.
        Number = UnityEngine.Random.Range(5, SentiWords.Length - 2);

        string str = SentiWords[Number];

        // RightChengYu takes the drawn entry when the history is empty or when at least one saved
        // entry does not contain it. If every saved entry contains it, RightChengYu keeps its
        // earlier value and that value is recorded again. ChengText always comes from the drawn
        // entry.
        if (SaveChengYu.Count == 0)
        {
            RightChengYu = SentiWords[Number];
        }
        else
        {
            for (int i = 0; i < SaveChengYu.Count; i++)
            {
                if (!SaveChengYu[i].Contains(str))
                {
                    RightChengYu = SentiWords[Number];
                    break;
                }
            }
        }
        Debug.Log("=======成语是========" + SentiWords[Number]);
        ChengText = SentiWords[Number].ToCharArray();
        SaveChengYu.Add(RightChengYu);
        // The upper bound is exclusive, so for a four-character entry ChengNumber is 0, 1 or 2.
        ChengNumber = UnityEngine.Random.Range(0, ChengText.Length - 1);
        // Below a score of 100 the range is 2..RandomNumberEnd; because RandomNumberEnd starts at
        // 0 and is only set to 2 in the other branch, Random.Range(2, 0) or (2, 2) returns the
        // lower value, which selects the final else layout in each case.
        if (Score < 100)
        {
            RandomNumberStart = 2;
        }
        else if (Score >= 100)
        {
            RandomNumberStart = 0;
            RandomNumberEnd = 2;
        }

        // Each case keeps ChengText[ChengNumber] and one other character visible and writes "_"
        // into the other two slots. It marks the blanks in One to Four and queues the two hidden
        // characters in NewStr from left to right. Example: ChengNumber 1 with TipsNumber1 0 shows
        // "_", c1, c2, "_" and queues c0 and then c3.
        switch (ChengNumber)
        {
            case 0:

                // This layout does not depend on the score: 0, 1 or 2 puts the blanks in slots 2
                // and 3, slots 1 and 3, or slots 1 and 2.
                TipsNumber = UnityEngine.Random.Range(0, 3);
                if (TipsNumber == 0)
                {
                    NewChneg[0].text = ChengText[ChengNumber].ToString();
                    NewChneg[1].text = ChengText[ChengNumber + 1].ToString();
                    NewChneg[2].text = "_";
                    NewChneg[3].text = "_";
                    One = ChengNumber;
                    Two = ChengNumber + 1;
                    NewStr.Add(ChengText[ChengNumber + 2].ToString());
                    NewStr.Add(ChengText[ChengNumber + 3].ToString());
                    Three = 99;
                    Four = 100;
                }
                else if (TipsNumber == 1)
                {
                    NewChneg[0].text = ChengText[ChengNumber].ToString();
                    NewChneg[2].text = ChengText[ChengNumber + 2].ToString();
                    NewChneg[1].text = "_";
                    NewChneg[3].text = "_";
                    One = ChengNumber;
                    Two = 99;
                    Three = ChengNumber + 2;
                    Four = 100;
                    NewStr.Add(ChengText[ChengNumber + 1].ToString());
                    NewStr.Add(ChengText[ChengNumber + 3].ToString());
                }
                else
                {
                    NewChneg[0].text = ChengText[ChengNumber].ToString();
                    NewChneg[3].text = ChengText[ChengNumber + 3].ToString();
                    NewChneg[2].text = "_";
                    NewChneg[1].text = "_";
                    One = ChengNumber;
                    Two = 99;
                    Three = 100;
                    Four = ChengNumber + 3;
                    NewStr.Add(ChengText[ChengNumber + 1].ToString());
                    NewStr.Add(ChengText[ChengNumber + 2].ToString());
                }
                break;

            case 1:
               
                // With RandomNumberStart 0 and RandomNumberEnd 2 this yields 0 or 1, so the else
                // layout is chosen only at low scores.
                TipsNumber1 = UnityEngine.Random.Range(RandomNumberStart, RandomNumberEnd);
                if (TipsNumber1 == 0)
                {
                    NewChneg[1].text = ChengText[ChengNumber].ToString();
                    NewChneg[2].text = ChengText[ChengNumber + 1].ToString();
                    NewChneg[0].text = "_";
                    NewChneg[3].text = "_";
                    One = 99;
                    Two = ChengNumber;
                    Three = ChengNumber + 1;
                    Four = 100;
                    NewStr.Add(ChengText[ChengNumber - 1].ToString());
                    NewStr.Add(ChengText[ChengNumber + 2].ToString());
                    Debug.Log("_" + ChengText[ChengNumber].ToString() + ChengText[ChengNumber + 1].ToString() + "_");
                }
                else if (TipsNumber1 == 1)
                {
                    NewChneg[1].text = ChengText[ChengNumber].ToString();
                    NewChneg[3].text = ChengText[ChengNumber + 2].ToString();
                    NewChneg[2].text = "_";
                    NewChneg[0].text = "_";
                    One = 99;
                    Two = ChengNumber;
                    Three = 100;
                    Four = ChengNumber + 2;
                    NewStr.Add(ChengText[ChengNumber - 1].ToString());
                    NewStr.Add(ChengText[ChengNumber + 1].ToString());
                }
                else
                {
                    NewChneg[1].text = ChengText[ChengNumber].ToString();
                    NewChneg[0].text = ChengText[ChengNumber - 1].ToString();
                    NewChneg[2].text = "_";
                    NewChneg[3].text = "_";
                    One = ChengNumber - 1;
                    Two = ChengNumber;
                    Three = 99;
                    Four = 100;
                    NewStr.Add(ChengText[ChengNumber + 1].ToString());
                    NewStr.Add(ChengText[ChengNumber + 2].ToString());
                }
                break;

            case 2:
                
                TipsNumber2 = UnityEngine.Random.Range(RandomNumberStart, RandomNumberEnd);
                if (TipsNumber2 == 0)
                {
                    NewChneg[2].text = ChengText[ChengNumber].ToString();
                    NewChneg[3].text = ChengText[ChengNumber + 1].ToString();
                    NewChneg[0].text = "_";
                    NewChneg[1].text = "_";
                    One = 99;
                    Two = 100;
                    Three = ChengNumber;
                    Four = ChengNumber + 1;
                    NewStr.Add(ChengText[ChengNumber - 2].ToString());
                    NewStr.Add(ChengText[ChengNumber - 1].ToString());
                }
                else if (TipsNumber2 == 1)
                {
                    NewChneg[2].text = ChengText[ChengNumber].ToString();
                    NewChneg[1].text = ChengText[ChengNumber - 1].ToString();
                    NewChneg[0].text = "_";
                    NewChneg[3].text = "_";
                    One = 99;
                    Two = ChengNumber - 1;
                    Three = ChengNumber;
                    Four = 100;
                    // The fixed indexes 0 and 3 equal ChengNumber - 2 and ChengNumber + 1, because
                    // this case only runs with ChengNumber 2.
                    NewStr.Add(ChengText[0].ToString());
                    NewStr.Add(ChengText[3].ToString());
                }
                else
                {
                    NewChneg[2].text = ChengText[ChengNumber].ToString();
                    NewChneg[0].text = ChengText[ChengNumber - 2].ToString();
                    NewChneg[3].text = "_";
                    NewChneg[1].text = "_";
                    One = ChengNumber - 2;
                    Two = 99;
                    Three = ChengNumber;
                    Four = 100;
                    NewStr.Add(ChengText[ChengNumber - 1].ToString());
                    NewStr.Add(ChengText[ChengNumber + 1].ToString());
                }
                break;

            case 3:

                TipsNumber3 = UnityEngine.Random.Range(RandomNumberStart, RandomNumberEnd);
                if (TipsNumber3 == 0)
                {
                    NewChneg[3].text = ChengText[ChengNumber].ToString();
                    NewChneg[2].text = ChengText[ChengNumber - 1].ToString();
                    NewChneg[0].text = "_";
                    NewChneg[1].text = "_";
                    One = 99;
                    Two = 100;
                    Three = ChengNumber - 1;
                    Four = ChengNumber;
                    NewStr.Add(ChengText[ChengNumber - 3].ToString());
                    NewStr.Add(ChengText[ChengNumber - 2].ToString());
                }
                else if (TipsNumber3 == 1)
                {
                    NewChneg[3].text = ChengText[ChengNumber].ToString();
                    NewChneg[1].text = ChengText[ChengNumber - 2].ToString();
                    NewChneg[0].text = "_";
                    NewChneg[2].text = "_";
                    One = 99;
                    Two = ChengNumber - 2;
                    Three = 100;
                    Four = ChengNumber;
                    NewStr.Add(ChengText[ChengNumber - 3].ToString());
                    NewStr.Add(ChengText[ChengNumber - 1].ToString());
                }
                else
                {
                    NewChneg[3].text = ChengText[ChengNumber].ToString();
                    NewChneg[0].text = ChengText[ChengNumber - 3].ToString();
                    NewChneg[2].text = "_";
                    NewChneg[1].text = "_";
                    One = ChengNumber - 3;
                    Two = 99;
                    Three = 100;
                    Four = ChengNumber;
                    NewStr.Add(ChengText[ChengNumber - 2].ToString());
                    NewStr.Add(ChengText[ChengNumber - 1].ToString());
                }
                break;
        }

        // Records the label's current text, which this method does not change.
        NewChengYu.Add(ChengYuText.text);
 
        if (Number == SentiWords.Length)
        {

            BtnT1 = SentiWords[Number - 1].ToCharArray();
            BtnT2 = SentiWords[Number - 2].ToCharArray();
            BtnT3 = SentiWords[Number - 3].ToCharArray();
            BtnT4 = SentiWords[Number - 4].ToCharArray();

        }
        else
        {
            // Picks two more nearby entries whose characters become decoys. With 100 entries,
            // Number 97 gives 97 + 4 > 100, so entries 96 and 94 are used, while Number 50 uses
            // entries 52 and 53. In this branch BtnT1 is entry Number + 1.
            if (Number + 4 > SentiWords.Length)
            {
                BtnT2 = SentiWords[Number - 1].ToCharArray();
                BtnT3 = SentiWords[Number - 3].ToCharArray();
            }
            else
            {
                BtnT2 = SentiWords[Number + 2].ToCharArray();
                BtnT3 = SentiWords[Number + 3].ToCharArray();
            }
            BtnT1 = SentiWords[Number + 1].ToCharArray();
        }


        // Decoy characters go after the hidden ones in NewStr, which the duplicate pass below
        // relies on.
        for (int i = 0; i < BtnT4.Length; i++)
        {
            NewStr.Add(BtnT4[i].ToString());
        }
        for (int i = 0; i < BtnT3.Length; i++)
        {
            NewStr.Add(BtnT3[i].ToString());
        }
        for (int i = 0; i < BtnT1.Length; i++)
        {
            NewStr.Add(BtnT1[i].ToString());
        }
        for (int i = 0; i < BtnT2.Length; i++)
        {
            NewStr.Add(BtnT2[i].ToString());
        }


        // Keeps the first occurrence of each character and removes later copies. j runs downward,
        // so a removal never shifts an index still to be checked. The hidden characters were
        // queued first, so each of them keeps a copy. Example: A, B, C, A, D becomes A, B, C, D.
        for (int i = 0; i < NewStr.Count - 1; i++)
        {
            for (int j = NewStr.Count - 1; j > i; j--)
            {
                if (NewStr[i] == NewStr[j])
                {
                    NewStr.RemoveAt(j);
                }
            }
        }

        // Shuffles NewStr in place; the returned list is the same object.
        ListRandom(NewStr);

        for (int i = 0; i < NewStr.Count; i++)
        {
            // Makes one button per remaining character, in shuffled order, parented under the
            // grid.
            LocadBtnText(NewStr[i], "Button");
        }

    }


    /// <summary>
    /// Swaps each position with a random one, in place. System.Random.Next excludes its upper
    /// bound, so num runs from 0 to Count - 2. A list of 0 or 1 items stays unchanged.
    /// </summary>
    List<string> ListRandom(List<string> myList)
    {
        System.Random rd = new System.Random();
        int num = 0;
        string temp = "";

        for (int i = 0; i < myList.Count; i++)
        {
            num = rd.Next(0, myList.Count - 1);
            if (num != i)
            {
                temp = myList[i];
                myList[i] = myList[num];
                myList[num] = temp;
            }
        }
        return myList;
    }
    /// <summary>
    /// Runs once per frame. It applies attack damage and the Hit animation cycle, turns the player
    /// toward the lowest-index released monster and copies the slider value to Sound. It then
    /// either runs the round timer or, after a loss, clears the monsters and shows the revive or ad
    /// prompt.
    /// </summary>
    void Update()
    {

        // Skipped while paused (StopBtn sprite "ting") or lost. The loop runs once per monster
        // whose Effect is active. With two such monsters, Blood is called twice per frame and
        // StopTime grows twice as fast.
        if (NewMonster.Count > 0 && MonsterActiveNumber > 0 && StopBtn.gameObject.GetComponent<Image>().sprite.name != "ting" && Win == true)
        {
            for (int i = 0; i < NewMonster.Count; i++)
            {
                if (Monster[NewMonster[i]].GetComponent<Monsters>().Effect.activeSelf == true)
                {
                    PlayerObj.GetComponent<Players>().Blood(MonsterActiveNumber);
                    StopTime += Time.deltaTime;
                    // Hit turns on once StopTime reaches 3 seconds and turns off at 5, where
                    // StopTime restarts. With one attacking monster this gives a 5-second cycle
                    // with Hit on for its last 2 seconds.
                    if (StopTime >= 3)
                    {
                        PlayerObj.GetComponent<HeroAnimator>().animator.SetBool("Hit", true);
                        if (StopTime >= 5)
                        {
                            PlayerObj.GetComponent<HeroAnimator>().animator.SetBool("Hit", false);
                            StopTime = 0;
                        }
                    }
                }
            }
        }
        if (NewMonster.Count > 0)
        {
            // The smallest released index picks a fixed facing; indexes outside 0 to 5 leave the
            // rotation unchanged.
            int Num = NewMonster[0];
            for (int i = 0; i < NewMonster.Count; i++)
            {
                if (Num > NewMonster[i])
                {
                    Num = NewMonster[i];
                }
            }

            if (Num == 5)
            {
                RotationDate(31, 221, 25);
            }
            else if (Num == 0 || Num == 1)
            {
                RotationDate(21, 252, 42);
            }
            else if (Num == 2)
            {
                RotationDate(16, 133, -29);
            }
            else if (Num == 3 || Num == 4)
            {
                RotationDate(-30, 55, -44);
            }
        }
        else
        {
            // With no monster released, looking along the current forward keeps that direction and
            // takes the up vector from world up.
            PlayerObj.transform.LookAt(PlayerObj.transform.position + PlayerObj.transform.forward);
        }
        Sound.volume = SoundSlider.value;
        if (Win == true)
        {
            if (ImageStar.activeSelf)
            {
                // Adding stops once 150 is passed, so PublicTime ends at most one frame's delta
                // past 150.
                if (PublicTime < 150)
                {
                    PublicTime += Time.deltaTime;
                }
                if (ChengYuBool)
                {
                    MonsterTab++;
                    ResurfencePanel.SetActive(false);
                    PlayerObj.SetActive(true);
                    LoadTXT();
                    CloneMonster();
                    ChengYuBool = false;
                }
                if (ImageStar.activeSelf && timebool == true)
                {
                    Timer += Time.deltaTime;
                    TimeText.text = Timer.ToString("f0");
                    if (Timer >= MonsterTime)
                    {
                        MonsterTab++;
                        CloneMonster();
                        // Timer restarts at 0 instead of keeping the excess, so at a low frame
                        // rate releases come slightly later than every MonsterTime seconds.
                        Timer = 0;
                    }
                }
            }
        }

        else
        {
            // Runs every frame while the player has lost and the game view is shown, calling
            // DestroyMonster(false) each time.
            if (ImageStar.activeSelf)
            {
                PlayerObj.GetComponent<HeroAnimator>().animator.SetBool("Hit", false);
                DestroyMonster(false);

                // IsDeathAdShown makes the death outcome happen once per game; after 150 s of play the
                // ad prompt is shown instead of the revive panel. NewGame resets IsDeathAdShown.
                if (IsDeathAdShown==false&&PublicTime >= 150)
                {
                    IsDeathAdShown = true;
                   DeathAdvertising();
                    return;
                }
                else if (IsDeathAdShown == false&&PublicTime < 150)
                {
                    ResurfencePanel.SetActive(true);
                }
            }
        }

    }
    bool IsDeathAdShown = false;

    /// <summary>
    /// Sets the player's rotation at once from the Euler angles; targetAngles keeps the same
    /// rotation as a Quaternion.
    /// </summary>
    public void RotationDate(int x, int y, int z)
    {
        targetAngles = Quaternion.Euler(x, y, z);
        PlayerObj.GetComponent<Transform>().eulerAngles = new Vector3(x, y, z);
    }
    //清空数据
    public void EmptyDate()
    {
        // Clears the buttons and the entry history and resets Timer and the counters. NewGame
        // relies on NewStr being empty before LoadTXT appends to it.
        DestroyBtnText();
        SaveChengYu.Clear();
        Timer = 0;
        NewStr.Clear();
        ChengNumber = 0;
        OnClickNumber = 0;
    }

    /// <summary>
    /// Restarts after a loss without leaving the game view. It resets the loss and timer flags,
    /// clears puzzle state, forgets released monsters through HeroEffect(false), refills the slider
    /// and builds a new puzzle. No monster is released here, so the first one comes when Timer
    /// reaches MonsterTime.
    /// </summary>
    public void NewGame()
    {
        IsDeathAdShown = false;
        Win = true;
        timebool = true;
        EmptyDate();
        HeroEffect(false);
        Players.Instance.BloodSlider.value = 1;
        ResurfencePanel.SetActive(false);

        LoadTXT();

    }

    /// <summary>
    /// Fills every slot from ChengText by position, so ChengText needs at least NewChneg.Count
    /// characters. It then stops Timer before waiting 3 seconds.
    /// </summary>
    IEnumerator Skip()
    {
        for (int i = 0; i < NewChneg.Count; i++)
        {
            NewChneg[i].text = ChengText[i].ToString();
        }
        timebool = false;
        yield return new WaitForSeconds(3);
    }

    public void LookAdvertising()
    {
    }

    /// <summary>
    /// Waits until 5 seconds pass or CanWatchVideoForFreeCredits returns true, then hides
    /// AdvertisementText. Setting the time field back to 0 lets the next run count from zero.
    /// </summary>
    IEnumerator OffTimer()
    {
        while (time < 5 && !TapDaqManager.inst.CanWatchVideoForFreeCredits())
        {
            time += Time.deltaTime;
            yield return null;
        }
        AdvertisementText.gameObject.SetActive(false);
        time = 0;
    }


    /// <summary>
    /// Uses the same in-place swap shuffle as ListRandom, for int lists.
    /// </summary>
    public void RandomNumber(List<int> myList)
    {
        System.Random rd = new System.Random();
        int num = 0;
        int temp = 0;

        for (int i = 0; i < myList.Count; i++)
        {
            num = rd.Next(0, myList.Count - 1);
            if (num != i)
            {
                temp = myList[i];
                myList[i] = myList[num];
                myList[num] = temp;
            }
        }
    }

    public void CloneMonster()
    {
        // A random entry of the pool is shown and taken out of it, so each monster comes once per
        // round of the pool.
        random = UnityEngine.Random.Range(0, RNumber.Count);
        ShowMonster(RNumber[random]);
        RNumber.RemoveAt(random);
        // Refills the pool with every index once it is used up. With 6 monsters, six calls release
        // each index once, the sixth call empties the pool, and it is refilled with 0 to 5.
        if (RNumber.Count == 0)
        {
            for (int i = 0; i < Monster.Count; i++)
            {
                RNumber.Add(i);
            }
        }
    }

    /// <summary>
    /// Adds the index to NewMonster, sets its speed and enables it. Monster 2 moves at 3 and the
    /// others at 2.
    /// </summary>
    public void ShowMonster(int index)
    {
        NewMonster.Add(index);
        if (index == 2)
        {
            Monster[index].GetComponent<Monsters>().Speed = 3;
        }
        else
        {
            Monster[index].GetComponent<Monsters>().Speed = 2;
        }

        Monster[index].GetComponent<Monsters>().CanMove = true;
        Monster[index].GetComponent<Monsters>().enabled = true;
    }

    /// <summary>
    /// With strike, the lowest released index gets its effect shown at speed 10, and Effect()
    /// removes a monster one second later. Without strike, NewMonster is emptied but no monster is
    /// reset. Nothing happens when no monster is released.
    /// </summary>
    public void HeroEffect(bool strike)
    {
        if (NewMonster.Count > 0)
        {
            if (strike == true)
            {
                int Num = NewMonster[0];
                for (int i = 0; i < NewMonster.Count; i++)
                {
                    if (Num > NewMonster[i])
                    {
                        Num = NewMonster[i];
                    }
                }
                NewEffect[Num].gameObject.SetActive(true);
                NewEffect[Num].GetComponent<HeroEffect>().Speed = 10;
                // Effect() calls DestroyMonster(true), which removes whichever index is lowest one
                // second later. That may not be Num if a lower index was released in the meantime.
                StartCoroutine(Effect());
            }
            else
            {
                NewMonster.Clear();
            }
        }
    }

    /// <summary>
    /// With targetOnly, the released monster with the smallest index goes back to its start
    /// position in Vec. It is also removed from NewMonster, disabled and silenced, and the hero's
    /// Hit flag is cleared. Without targetOnly, the loop below applies that reset across
    /// NewMonster. Nothing happens when no monster is released.
    /// </summary>
    public void DestroyMonster(bool targetOnly)
    {
        if (NewMonster.Count > 0)
        {
            if (targetOnly == true)
            {
                int Num = NewMonster[0];
                for (int i = 0; i < NewMonster.Count; i++)
                {
                    if (Num > NewMonster[i])
                    {
                        Num = NewMonster[i];
                    }
                }
                NewEffect[Num].gameObject.SetActive(false);
                NewEffect[Num].transform.position = Effects[Num].transform.position;
                // Returns the monster to the start position recorded in Start. Setting distance to
                // 100 puts it at or past the 15 used by StopAttack.
                Monster[Num].transform.position = Vec[Num];
                NewMonster.Remove(Num);
                Monster[Num].GetComponent<Monsters>().distance = 100;
                Monster[Num].GetComponent<Monsters>().Effect.SetActive(false);
                Monster[Num].GetComponent<Monsters>().animator.SetBool("Attack", false);
                Monster[Num].GetComponent<Monsters>().enabled = false;
                Monster[Num].GetComponent<Monsters>().StopSound();
                PlayerObj.GetComponent<HeroAnimator>().animator.SetBool("Hit", false);
                return;
            }

            else
            {
                for (int i = 0; i < NewMonster.Count; i++)
                {
                    NewEffect[NewMonster[i]].gameObject.SetActive(false);
                    NewEffect[NewMonster[i]].transform.position = Effects[NewMonster[i]].transform.position;
                    Monster[NewMonster[i]].transform.position = Vec[NewMonster[i]];
                    Monster[NewMonster[i]].GetComponent<Monsters>().distance = 100;
                    Monster[NewMonster[i]].GetComponent<Monsters>().Effect.SetActive(false);
                    Monster[NewMonster[i]].GetComponent<Monsters>().animator.SetBool("Attack", false);
                    Monster[NewMonster[i]].GetComponent<Monsters>().enabled = false;
                    Monster[NewMonster[i]].GetComponent<Monsters>().StopSound();
                    PlayerObj.GetComponent<HeroAnimator>().animator.SetBool("Hit", false);
                    NewMonster.Remove(NewMonster[i]);
                }
            }
        }
    }

    /// <summary>
    /// Pausing records every released monster's speed in Speed, position by position. Resuming
    /// relies on NewMonster holding the same indexes in the same order, because Speed[i] is read
    /// for NewMonster[i]. With no monster released, neither branch runs.
    /// </summary>
    public void StopAttack(bool pause)
    {
        if (NewMonster.Count > 0)
        {
            if (pause == true)
            {
                for (int i = 0; i < NewMonster.Count; i++)
                {
                    // Every monster's speed is saved, so Speed lines up with NewMonster; monsters
                    // 15 or more units away are frozen, closer ones have the attack stopped instead.
                    Speed.Add(Monster[NewMonster[i]].GetComponent<Monsters>().Speed);
                    if (Monster[NewMonster[i]].GetComponent<Monsters>().distance >= 15)
                    {
                        Monster[NewMonster[i]].GetComponent<Monsters>().Speed = 0;
                    }
                    else
                    {
                        Monster[NewMonster[i]].GetComponent<Monsters>().Effect.SetActive(false);
                        Monster[NewMonster[i]].GetComponent<Monsters>().animator.SetBool("Attack", false);
                    }
                }
            }
            else
            {
                for (int i = 0; i < NewMonster.Count; i++)
                {
                    if (Monster[NewMonster[i]].GetComponent<Monsters>().distance >= 15)
                    {
                        // Speed[i] is the speed saved for NewMonster[i] when the game paused.
                        Monster[NewMonster[i]].GetComponent<Monsters>().Speed = Speed[i];
                    }
                    else
                    {
                        Monster[NewMonster[i]].GetComponent<Monsters>().Effect.SetActive(true);
                        Monster[NewMonster[i]].GetComponent<Monsters>().animator.SetBool("Attack", true);
                    }
                }
                // Clearing after the restore makes the next pause's saved speeds start at index 0
                // again.
                Speed.Clear();
            }
        }
    }

    /// <summary>
    /// Sets the delay between the strike effect starting and the target being removed.
    /// </summary>
    IEnumerator Effect()
    {
        yield return new WaitForSeconds(1);
        DestroyMonster(true);
    }



    /// <summary>
    /// Shows the ad prompt object; OffTimer is what hides it.
    /// </summary>
    public void DeathAdvertising()
    {
        AdvertisementText.gameObject.SetActive(true);
    }



    /// <summary>
    /// Destroys the GameObject of every Image under the grid, which removes the buttons
    /// LocadBtnText made. Destroy takes effect at the end of the frame, so new buttons added in the
    /// same frame sit beside the old ones until then.
    /// </summary>
    public void DestroyBtnText()
    {
        foreach (Image item in BtnText.transform.GetComponentsInChildren<Image>())
        {
            Destroy(item.gameObject);
        }
    }



    bool IsTime = true;
    public void CloseLostImage()
    {


    }
    /// <summary>
    /// Creates one character button from the named Resources prefab. It names and labels the button
    /// with the character and passes the character to its ChooseCY component.
    /// </summary>
    public void LocadBtnText(string name, string prefabName)
    {
        GameObject obj = Instantiate(Resources.Load(prefabName)) as GameObject;
        obj.name = name;
        // SetParent keeps world placement by default, so the local position, rotation and scale
        // are reset afterwards to let the grid layout place the button.
        obj.transform.SetParent(BtnText.transform);
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localRotation = Quaternion.identity;
        obj.transform.localScale = Vector3.one;
        obj.GetComponentInChildren<Text>().text = name;
        // Range(1, 101) yields 1 to 100. Values 50 to 100 (51 of them) pick wall1, and 1 to 49
        // pick wall2.
        if (UnityEngine.Random.Range(1, 101) >= 50)
        {
            obj.GetComponent<Image>().sprite = Resources.Load("Icon/wall1", typeof(Sprite)) as Sprite;
        }
        else
        {
            obj.GetComponent<Image>().sprite = Resources.Load("Icon/wall2", typeof(Sprite)) as Sprite;
        }
        obj.GetComponent<ChooseCY>().Date(name);
    }



    /// <summary>
    /// Shows Score with one digit sprite per ScoreImage slot, loaded from
    /// Icon/Number/&lt;digit&gt;. Example: 305 loads 3, 0 and 5 into slots 0 to 2. ScoreImage needs
    /// at least as many slots as Score has digits.
    /// </summary>
    public void CountNumber()
    {
        char[] arr = Score.ToString().ToCharArray();

        for (int i = 0; i < arr.Length; i++)
        {
            ScoreImage[i].sprite = Resources.Load("Icon/Number/" + arr[i].ToString(), typeof(Sprite)) as Sprite;
            ScoreImage[i].gameObject.SetActive(true);
        }
    }


    /// <summary>
    /// Takes the score from the label, stores it in PlayerPrefs only when it beats the stored best,
    /// then redraws the digits. The stored best later decides which list LoadTXT reads.
    /// </summary>
    public void SaveDate()
    {
        if (!string.IsNullOrEmpty(ScoreText.text))
        {
            // int.Parse throws if the label holds anything other than an integer; an empty label
            // keeps the current Score.
            Score = int.Parse(ScoreText.text);
        }

        if (Score > PlayerPrefs.GetInt("Score"))
        {
            PlayerPrefs.SetInt("Score", Score);
        }
        CountNumber();
    }

    public void SetDate(int Num)
    {
        // Same digit-to-sprite mapping as CountNumber, applied to GlodImage; the label keeps the amount.
        GlodText.text = Num.ToString();
        // Example: 1200 writes sprites 1, 2, 0 and 0 into GlodImage slots 0 to 3, so GlodImage
        // needs as many slots as the amount has digits.
        char[] arr = Num.ToString().ToCharArray();

        for (int i = 0; i < arr.Length; i++)
        {
            GlodImage[i].sprite = Resources.Load("Icon/Number/" + arr[i].ToString(), typeof(Sprite)) as Sprite;
            GlodImage[i].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Handles the settings panel buttons by name; a name that matches no branch does nothing.
    /// </summary>
    public void SetOnClickBtn(Button button)
    {

        if (button.name == "ChangeNameBtn")
        {

        }
        else if (button.name == "QuitGameBtn")
        {
            // Application.Quit has no effect in the Unity editor.
            Application.Quit();
        }


        else if (button.name == "PrivacyBtn")
        {

        }
        else if (button.name == "CloseBtn")
        {
            SetPanel.SetActive(false);
        }
    }




}
