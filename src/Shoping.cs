using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The shop panel; BuyGoods reads and lowers the gold shown in GoldText.
/// </summary>
public class Shoping : MonoBehaviour
{
    public Text GoldText;
}
