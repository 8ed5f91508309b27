using UnityEngine;

/// <summary>
/// The set-item panel: chooses the fertilizer (item 1) and the spores (item 2), 0 to 4 each. Every
/// opening starts from the free ones (0); the decide button hands both to DialogManager.
/// </summary>
public class dSetItem : MonoBehaviour
{
    [SerializeField]
    int item1Type;
    [SerializeField]
    int item2Type;

    [SerializeField]
    UISprite item1Icon;
    [SerializeField]
    UISprite item2Icon;
    [SerializeField]
    UILabel costLabel;

    void OnEnable()
    {
        item1Type = 0;
        item2Type = 0;
        ShowSelect();
    }

    public void SelectItem1(string num)
    {
        item1Type = int.Parse(num);
        ShowSelect();
    }

    public void SelectItem2(string num)
    {
        item2Type = int.Parse(num);
        ShowSelect();
    }

    public void OnDecide()
    {
        SingletonMonoBehaviourFast<GameManager>.Instance.dManager.SelectDecided(item1Type, item2Type);
    }

    void ShowSelect()
    {
        item1Icon.spriteName = "icon_set1_" + item1Type;
        item2Icon.spriteName = "icon_set2_" + item2Type;
        costLabel.text = string.Format("{0}コイン",
            SingletonMonoBehaviourFast<GameManager>.Instance.itemType1Value[item1Type]
            + SingletonMonoBehaviourFast<GameManager>.Instance.itemType2Value[item2Type]);
    }
}
