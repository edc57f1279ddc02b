/*
 * Shop entry that keeps an id, a price and a sprite name; a click passes those three values to the
 * BuyGoods component on ChengyuText's BuyPanel and then shows the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoodsItems : MonoBehaviour
{
    public Image Icon;//图标
    public int Id;//标识
    public int Price;//金币价格
    string SpriteName;
    //初始化
    public void Date(int ID, string sprite,int price)
    {
        Price = price;
        Id = ID;
        SpriteName = sprite;
        Icon.sprite = Resources.Load("对应的名字", typeof(Sprite)) as Sprite;
    }


    public void OnClickBtn()
    {
        ChengyuText.Instance.BuyPanel.GetComponent<BuyGoods>().Date(Id, SpriteName, Price);
        ChengyuText.Instance.BuyPanel.SetActive(true);
    }

}
