/// <summary>
/// Plain holder for gold and score values.
/// </summary>
public class GameDate
{
    //获取金币
    public int Glod;
    //获取分数
    public int Score;
}
