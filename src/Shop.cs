/*
 * Runs the item shop. A first tap on an item shows its description and count in the balloon, and a
 * second tap on the same item opens a buy dialog. Buy asks GameManager to take the KP and, through
 * the success dialog, BuySuccess adds the item. Either outcome clears the selection and restores
 * the balloon text, which depends on the navi's poison state.
 */
using UnityEngine;

public class Shop : MonoBehaviour
{
    [SerializeField]
    private Transform shopBalloon;
    [SerializeField]
    private UILabel shopBalloonLabel;
    [SerializeField]
    private Vector3 posiFix;

    [SerializeField]
    private UILabel[] itemLabel;
    [SerializeField]
    private Color defColor;
    [SerializeField]
    private Color selectColor;
    [SerializeField]
    private UISprite selectSprite;
    /// <summary>
    /// Item index of the highlighted button, or -1 when nothing is picked.
    /// </summary>
    [SerializeField]
    private int selectNum = -1;

    private string defText = "KPをアイテムと交換しよう♪\n1タップで説明を表示\n2タップで購入できるのね";
    private string poisonText = "Dr.ヒールをください....";
    private string[] itemInfo = { "キノコ1つをランダムで収穫可能にします。\n現在の所持数 {0}個\n※ 栽培中のキノコにしか使用できません！", "全てのキノコを収穫可能にします。\n現在の所持数 {0}個\n※ 栽培中のキノコにしか使用できません！", "キノコ1つをランダムでランクUPします。\n現在の所持数 {0}個\n※ 栽培中のキノコにしか使用できません！", "全てのキノコをランクUPします。\n現在の所持数 {0}個\n※ 栽培中のキノコにしか使用できません！", "毒状態のナビを元気にします。\n現在の所持数 {0}個\n※ 毒状態しか使用できません！" };

    void Start()
    {
        // Five prices, matching the five entries of itemInfo.
        for (int i = 0; i < 5; i++)
        {
            itemLabel[i].text = string.Format("{0}KP", GameManager.Instance.shopItemKP[i]);
        }
    }
    void OnEnable()
    {
        selectNum = -1;
        if (GameManager.Instance.naviPoisonFlag)
        {
            shopBalloonLabel.text = poisonText;
        }
        else
        {
            shopBalloonLabel.text = defText;
        }
        // No sprite is highlighted before the first selection, so the check avoids touching a
        // missing one.
        if (selectSprite)
            selectSprite.color = defColor;
        GameManager.Instance.navi.OnShopMove(shopBalloon.position + posiFix, true);
        // The navi moves to the balloon and the enemy is hidden while the shop is open.
        GameManager.Instance.enemy.gameObject.SetActive(false);
    }
    public void ItemSelect(UISprite btn)
    {
        // The button's name must be its item index.
        int num = int.Parse(btn.name);
        if (selectNum == num)
        {
            GameManager.Instance.dManager.ShowShopBuyDialog(Buy, num);
        }
        else
        {
            selectNum = num;
            if (selectSprite)
                selectSprite.color = defColor;
            selectSprite = btn;
            btn.color = selectColor;
            // Fills the item's description with the number the player currently owns.
            shopBalloonLabel.text = string.Format(itemInfo[num], GameManager.Instance.getItemCount(num));
        }

    }
    private void Buy()
    {
        // The price is passed negated; a false result means the purchase did not go through, which
        // shows the failure dialog.
        if (GameManager.Instance.usePoint(-GameManager.Instance.shopItemKP[selectNum]))
        {
            GameManager.Instance.dManager.ShowShopBuySuccessDialog(BuySuccess, selectNum);
        }
        else
        {
            GameManager.Instance.dManager.ShowShopBuyFailedDialog();
            selectNum = -1;
            selectSprite.color = defColor;
            if (GameManager.Instance.naviPoisonFlag)
            {
                shopBalloonLabel.text = poisonText;
            }
            else
            {
                shopBalloonLabel.text = defText;
            }
        }
    }
    private void BuySuccess()
    {
        GameManager.Instance.addItem(selectNum, 1);
        selectNum = -1;
        selectSprite.color = defColor;
        if (GameManager.Instance.naviPoisonFlag)
        {
            shopBalloonLabel.text = poisonText;
        }
        else
        {
            shopBalloonLabel.text = defText;
        }
    }
}
