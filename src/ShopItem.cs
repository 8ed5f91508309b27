/*
 * Shows the KP price of the shop item whose index is this object's name.
 */
using UnityEngine;

public class ShopItem : MonoBehaviour
{
    [SerializeField]
    private Number itemPrice;
    private int number;

    void Start()
    {
        number = int.Parse(gameObject.name);
        itemPrice.setNumber(GameManager.Instance.shopItemKP[number]);
    }
}
