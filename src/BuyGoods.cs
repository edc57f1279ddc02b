/*
 * Runs a purchase dialog that spends the gold shown on the shop panel. Date fills in the item's
 * ID, unit price and price label. OnClickBtn branches on the clicked button's name: NoBtn closes
 * the dialog, and OkBtn reads the quantity, then either subtracts the cost from the gold text and
 * closes, or shows a hint that Hint hides again three seconds later.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyGoods : MonoBehaviour
{
    public GameObject MySelf;

    public InputField Number;//购买数量

    public Image Icon;//物品Icon
    public int Price;//物品价格

    public int ID;//ID

    public Text PriceText;//单价

    public GameObject HintText;
    //接收商店传来的数据
    public void Date(int id ,string sprite,int price )
    {
        ID = id;

        Price = price;

        PriceText.text = price.ToString() + "$";

        //加载sprite图片,替换
        Icon.sprite = Resources.Load("对应的名字",typeof(Sprite)) as Sprite;
    }
    //点击确认执行兑换
    public void OnClickBtn(Button button)
    {
        if (button.name == "NoBtn")
        {
            MySelf.SetActive(false);//关掉
        }
        else if (button.name == "OkBtn"){

            // The current gold is read back from the shop panel's text on every purchase, so that
            // text must hold a plain integer or int.Parse throws; the new total is written back to
            // the same text.
            int Gold = int.Parse(ChengyuText.Instance.ShoingPanel.GetComponent<Shoping>().GoldText.text);
            int Num;
            // TryParse leaves Num at 0 when the field is empty or not a number, which lands in the
            // enter-a-quantity hint below.
            int.TryParse(Number.text, out Num);
            // Example: Num 3, Price 20, Gold 100 passes and leaves 40; the cost is counted in long so
            // a large Num cannot overflow.
            if (Num > 0 && (long)Num * Price <= Gold)
            {
                Gold = Gold - Num * Price;//购买后的金币
                //保存金币
                ChengyuText.Instance.ShoingPanel.GetComponent<Shoping>().GoldText.text = Gold.ToString();
                MySelf.SetActive(false);
            }
            //金币不足
            else if (Num > 0 && (long)Num * Price > Gold)
            {
                HintText.GetComponent<Text>().text = "您的金币不足";
                Hint();
            }
            else if (Num == 0)
            {
                HintText.GetComponent<Text>().text = "请输入数量";
                Hint();
            }
            else if (Num < 0)
            {
                HintText.GetComponent<Text>().text = "数量不能为负";
                Hint();
            }
        }
    }
    public void Hint()
    {
        HintText.SetActive(true);
        Invoke("InvokeHint", 3);
        
    }
    public void InvokeHint()
    {
        HintText.SetActive(false);
    }
}
