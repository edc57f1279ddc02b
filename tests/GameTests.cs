/*
 * Drives the idiom game through simulated frames and checks ChengyuText fields, PlayerPrefs and
 * button sprites. Each test starts from a freshly built scene, clicks objects by path, and
 * advances game time with Run or RunUntil. A round has to be started before any quiz, monster or
 * pause check, because starting it activates the player and sends the first monster. Values set
 * through Fresh's before hook are stored before the scene is built, so start-up code reads them.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Tests;

using Xunit;

// The quiz, gold, monsters and health, pause and sound, menu, settings, shop, FCm image.
public class GameTests : Play
{
    /// <summary>
    /// Reads a comma-separated list from Resources beside the test assembly; entries are not
    /// trimmed, so a space after a comma would stop Contains from matching.
    /// </summary>
    static string[] List(string name) { return File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "Resources", name + ".txt")).Split(','); }

    [Fact]
    public void StartingARoundShowsTwoCharactersTwoBlanksAndTheirTiles()
    {
        StartRound();
        Assert.False(Game.StartPanel.activeSelf);
        Assert.True(Game.PlayerObj.activeSelf);
        Assert.Contains(Game.RightChengYu, List("chengyu"));
        // Slots joins the four slot texts: exactly two are blanks, and each other character
        // matches the answer at the same index.
        Assert.Equal(2, Slots.Count(c => c == '_'));
        for (int i = 0; i < 4; i++)
            if (Slots[i] != '_') Assert.Equal(Game.RightChengYu[i], Slots[i]);
        // Every hidden character is offered as a tile, and no tile repeats, so clicking a tile by
        // its text always picks a single button.
        Assert.Subset(Tiles.ToHashSet(), Hidden.ToHashSet());
        Assert.Equal(Tiles.Length, Tiles.Distinct().Count());
        // Starting the round sends exactly one monster, and its Monsters component is enabled.
        Assert.Single(Game.NewMonster);
        Assert.True(Monster(Game.NewMonster[0]).enabled);
    }

    [Fact]
    public void ABestScoreOver200DrawsFromTheSensitiveList()
    {
        // A stored best of 201, one over the threshold, is in place before start-up reads it.
        Fresh(before: () => PlayerPrefs.SetInt("Score", 201));
        StartRound();
        Assert.Contains(Game.RightChengYu, List("sensitive"));
    }

    [Fact]
    public void ARightAnswerAttacksOnceThenScoresAndDrawsTheNextIdiom()
    {
        StartRound();
        SendMonster();
        // SendMonster gives two monsters; the lower index is expected to be the one attacked and
        // the higher one to keep walking.
        int nearest = Game.NewMonster.Min(), other = Game.NewMonster.Max();
        string[] hidden = Hidden;
        Click(hidden[0]);
        Assert.Equal(1, Slots.Count(c => c == '_'));
        Click(hidden[1]);
        Assert.Equal(Game.RightChengYu, Slots);
        Assert.True(Game.PlayerObj.GetComponent<Animator>().GetBool("Attack"));
        Assert.True(Game.PlayerObj.GetComponent<Players>().source.isPlaying);
        // A third click after the answer is complete must leave the slots unchanged.
        Click(hidden[1]);
        Assert.Equal(Game.RightChengYu, Slots);
        // Timeline after the second click: the effect on the target shows by 0.45 s, the target
        // leaves NewMonster and is back at its Vec start by 1.45 s, and 10 points arrive only by
        // 2.05 s.
        Run(0.45f);
        Assert.True(Game.Effects[nearest].activeSelf);
        Run(1f);
        Assert.Equal(new[] { other }, Game.NewMonster);
        Assert.Equal(Game.Vec[nearest], Game.Monster[nearest].transform.position);
        Assert.Equal(0, Game.Score);
        Run(0.6f);
        Assert.Equal(10, Game.Score);
        // With no earlier best, the first 10 points become the saved best.
        Assert.Equal(10, PlayerPrefs.GetInt("Score"));
        // A new idiom is dealt with two fresh blanks, and the player's Attack flag is cleared.
        Assert.Equal(2, Slots.Count(c => c == '_'));
        Assert.False(Game.PlayerObj.GetComponent<Animator>().GetBool("Attack"));
    }

    [Fact]
    public void AWrongAnswerRestoresTheBlanksAndTheFirstClick()
    {
        StartRound();
        string before = Slots;
        Wrong();
        Assert.Equal(before, Slots);
        // The click counter returns to zero, so the next pick counts as the first again.
        Assert.Equal(0, Game.OnClickNumber);
        // Waiting past the scoring delay shows that a wrong answer adds no points.
        Run(2.1f);
        Assert.Equal(0, Game.Score);
    }

    [Fact]
    public void OnlyAHigherScoreReplacesTheBest()
    {
        Fresh(before: () => PlayerPrefs.SetInt("Score", 50));
        StartRound();
        Solve();
        Run(2.1f);
        // One solved round earns only 10 points, so the stored 50 stays the best.
        Assert.Equal(50, PlayerPrefs.GetInt("Score"));
    }

    [Fact]
    public void AHundredPointsEarnGoldShownSavedAndReadAtTheNextStart()
    {
        StartRound();
        // Starting from 90, the solve reaches 100, the point at which gold is awarded.
        Game.Score = 90;
        Solve();
        Run(2.1f);
        // Gold is shown both as text and as digit sprites named after each digit, and MonsterTime
        // drops to 6 from the 8 seen at a fresh start.
        Assert.Equal("2", Game.GlodText.text);
        Assert.Equal("2", Game.GlodImage[0].sprite.name);
        Assert.Equal(6, Game.MonsterTime);
        // Restart keeps PlayerPrefs, so the saved gold is read back into the text.
        Restart();
        Assert.Equal("2", Game.GlodText.text);
    }

    [Theory]
    [InlineData("3", "5")]
    [InlineData("4", "8")]
    [InlineData("12", "18")]
    public void TheGoldRewardGrowsWithTheGoldHeld(string held, string after)
    {
        Fresh(before: () => PlayerPrefs.SetString("Glod", held));
        StartRound();
        Game.Score = 190;
        Solve();
        Run(2.1f);
        Assert.Equal(after, PlayerPrefs.GetString("Glod"));
    }

    [Fact]
    public void AMonsterAttacksWithin15UnitsDrainsHealthAndTheRoundIsLostThenRevived()
    {
        StartRound();
        int first = Game.NewMonster[0];
        // The first monster walks until it stops, which must happen with its distance between 14
        // and 15.
        Assert.True(RunUntil(() => !Monster(first).CanMove));
        Assert.InRange(Monster(first).distance, 14, 15);
        Assert.True(Monster(first).animator.GetBool("Attack"));
        Assert.Equal(1, Game.MonsterActiveNumber);
        // The attack effect is hidden at 1.05 s after the stop and shown by 1.15 s; the hit sound
        // plays by 1.65 s.
        Run(1.05f);
        Assert.False(Monster(first).Effect.activeSelf);
        Run(0.1f);
        Assert.True(Monster(first).Effect.activeSelf);
        Run(0.5f);
        Assert.True(Monster(first).source.isPlaying);
        var health = Game.PlayerObj.GetComponent<Players>().BloodSlider;
        // By now health has dropped but has not yet reached zero.
        Assert.InRange(health.value, 0.01f, 0.8f);
        // Within three more seconds health reaches zero and the revive panel opens.
        Assert.True(RunUntil(() => Game.ResurfencePanel.activeSelf, 3));
        Assert.Equal(0, health.value);
        Run(0.1f);
        // Losing clears every active monster and puts each back at its Vec start.
        Assert.Empty(Game.NewMonster);
        Assert.Equal(Game.Vec[first], Game.Monster[first].transform.position);
        // NewGameBtn revives: full health, the panel hidden, and a new deal with two blanks.
        Click("NewGameBtn");
        Assert.Equal(1, health.value);
        Assert.False(Game.ResurfencePanel.activeSelf);
        Assert.Equal(2, Slots.Count(c => c == '_'));
    }

    [Fact]
    public void AnotherMonsterComesEveryMonsterTime()
    {
        StartRound();
        // The second monster arrives between 7.9 and 8.1 s, matching a MonsterTime of 8 at a fresh
        // start.
        Run(7.9f);
        Assert.Single(Game.NewMonster);
        Run(0.2f);
        Assert.Equal(2, Game.NewMonster.Count);
    }

    [Fact]
    public void EveryMonsterIsSentOnceBeforeAnyComesAgain()
    {
        StartRound();
        // Five sends after the first give six monsters, indices 0 to 5 once each, so no monster
        // repeats until all six are out.
        for (int i = 1; i < 6; i++) SendMonster();
        Assert.Equal(Enumerable.Range(0, 6), Game.NewMonster.OrderBy(m => m));
    }

    [Fact]
    public void AfterLongPlayALostRoundShowsTheAdPromptInsteadOfRevive()
    {
        StartRound();
        // After a PublicTime of 150, the next lost round shows AdvertisementText within 12
        // seconds, and the revive panel stays hidden.
        Game.PublicTime = 150;
        Assert.True(RunUntil(() => Game.AdvertisementText.activeSelf, 12));
        Run(0.5f);
        Assert.False(Game.ResurfencePanel.activeSelf);
    }

    /// <summary>
    /// Pause and sound state are visible only through the sprite name on each button's Image.
    /// </summary>
    static string Sprite(GameObject button) { return button.GetComponent<Image>().sprite.name; }

    [Fact]
    public void PauseFreezesFarMonstersMutesAndResumes()
    {
        StartRound();
        Monsters first = Monster(Game.NewMonster[0]);
        float speed = first.Speed;
        Run(1);
        Click("StopBtn");
        Assert.Equal("ting", Sprite(Game.StopBtn));
        // Pausing sets Speed to 0 and mutes the hero, and the distance then holds still through a
        // full second of game time.
        Assert.Equal(0, first.Speed);
        Assert.Equal(0, Game.PlayerObj.GetComponent<Players>().source.volume);
        float distance = first.distance;
        Run(1);
        Assert.Equal(distance, first.distance);
        // Pressing sound while paused only changes the icon; resuming restores the speed saved
        // before the pause and a volume of 0.7.
        Click("SoundBtn");
        Assert.Equal("shengkai", Sprite(Game.SoundBtn));
        Click("StopBtn");
        Assert.Equal(speed, first.Speed);
        Assert.Equal(0.7f, first.source.volume);
        Assert.Equal("kai", Sprite(Game.StopBtn));
    }

    [Fact]
    public void PauseStopsNearMonstersAttackingAndResumeRestartsItAndTheFarOnesWalking()
    {
        StartRound();
        Monsters near = Monster(Game.NewMonster[0]);
        // Waits until the first monster's attack effect is showing, so it is mid-attack when the
        // pause comes.
        RunUntil(() => near.Effect.activeSelf);
        SendMonster();
        Engine.Frame();
        Monsters far = Monster(Game.NewMonster[1]);
        float speed = far.Speed;
        Click("StopBtn");
        // Pause hides the near monster's effect and clears its Attack flag, and it stops the far
        // one.
        Assert.False(near.Effect.activeSelf);
        Assert.False(near.animator.GetBool("Attack"));
        Assert.Equal(0, far.Speed);
        float health = Game.PlayerObj.GetComponent<Players>().BloodSlider.value;
        Run(1);
        // No damage is taken while paused.
        Assert.Equal(health, Game.PlayerObj.GetComponent<Players>().BloodSlider.value);
        Click("StopBtn");
        // Resuming shows the attack effect again and gives the far monster back its speed.
        Assert.True(near.Effect.activeSelf);
        Assert.Equal(speed, far.Speed);
    }

    [Fact]
    public void TheSoundButtonMutesAndUnmutesAndPauseKeepsItMuted()
    {
        StartRound();
        var hero = Game.PlayerObj.GetComponent<Players>().source;
        Click("SoundBtn");
        Assert.Equal("shengguan", Sprite(Game.SoundBtn));
        Assert.Equal(0, hero.volume);
        // Pausing and resuming must not undo a mute made with the sound button.
        Click("StopBtn");
        Click("StopBtn");
        Assert.Equal(0, hero.volume);
        Click("SoundBtn");
        Assert.Equal(0.7f, hero.volume);
        // SoundSlider drives Game.Sound's volume after one frame.
        Game.SoundSlider.value = 0.3f;
        Engine.Frame();
        Assert.Equal(0.3f, Game.Sound.volume);
    }

    [Fact]
    public void BackAsksThenNoPlaysOnAndOkSavesTheScoreAndReturnsToTheMenu()
    {
        StartRound();
        Click("BackBtn");
        Assert.True(Game.backPanel.activeSelf);
        // The confirmation panel clears timebool, and NoBtn sets it again.
        Assert.False(Game.timebool);
        Click("BackPanel/NoBtn");
        Assert.False(Game.backPanel.activeSelf);
        Assert.True(Game.timebool);
        Solve();
        Run(2.1f);
        Click("BackBtn");
        Click("BackPanel/OkBtn");
        Assert.True(Game.StartPanel.activeSelf);
        Assert.False(Game.ImageStar.activeSelf);
        // OkBtn goes back to the menu, where the saved score 10 is shown as digit sprites and no
        // tiles are left.
        Assert.Equal(new[] { "1", "0" }, Game.ScoreImage.Take(2).Select(i => i.sprite.name));
        Assert.Empty(Tiles);
    }

    [Fact]
    public void SettingsOpenCloseAndQuit()
    {
        Click("SetBtn");
        Assert.True(Game.SetPanel.activeSelf);
        Click("CloseBtn");
        Assert.False(Game.SetPanel.activeSelf);
        Click("SetBtn");
        Click("QuitGameBtn");
        // Engine.QuitRequested records the quit call instead of ending the process.
        Assert.True(Engine.QuitRequested);
    }

    /// <summary>
    /// Opens the shop, picks an item, types the amount into the Number field and confirms with the
    /// buy panel's OkBtn.
    /// </summary>
    static void Buy(string item, string number)
    {
        Click("ShopBtn");
        Click(item);
        Scene.Find("Number").GetComponent<InputField>().text = number;
        Click("BuyPanel/OkBtn");
    }

    [Fact]
    public void TheShopSellsNumberTimesPriceForGold()
    {
        Fresh(before: () => PlayerPrefs.SetString("Glod", "30"));
        Buy("Item2", "3");
        // 30 gold minus 3 of Item2 leaves 15, so Item2 costs 5 each; Item1 shows its price as 2$.
        Assert.Equal("15", Game.GlodText.text);
        Assert.False(Game.BuyPanel.activeSelf);
        Click("Item1");
        Assert.Equal("2$", Game.BuyPanel.GetComponent<BuyGoods>().PriceText.text);
        Click("BuyPanel/NoBtn");
        Assert.False(Game.BuyPanel.activeSelf);
    }

    [Theory]
    [InlineData("7", "您的金币不足")]
    [InlineData("", "请输入数量")]
    [InlineData("-2", "数量不能为负")]
    public void ARefusedPurchaseShowsItsHintForThreeSeconds(string number, string hint)
    {
        Fresh(before: () => PlayerPrefs.SetString("Glod", "30"));
        Buy("Item2", number);
        var hintText = Game.BuyPanel.GetComponent<BuyGoods>().HintText;
        Assert.True(hintText.activeSelf);
        Assert.Equal(hint, hintText.GetComponent<Text>().text);
        Assert.Equal("30", Game.GlodText.text);
        Run(3);
        Assert.False(hintText.activeSelf);
    }

    [Fact]
    public void TheAntiAddictionImageHidesAfterThreeSeconds()
    {
        var image = Scene.Find("FCmController");
        // The FCmController object is visible at start and hidden between 2.9 and 3.1 seconds.
        Run(2.9f);
        Assert.True(image.activeSelf);
        Run(0.2f);
        Assert.False(image.activeSelf);
    }
}
