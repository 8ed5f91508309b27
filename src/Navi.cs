using UnityEngine;

/// <summary>
/// The guide character. It shows itself where it is sent and faces dir; from OnDown until OnCure it
/// shows its poisoned look.
/// </summary>
public class Navi : MonoBehaviour
{
    [SerializeField] SpriteRenderer body;
    [SerializeField] Sprite normalSprite;
    [SerializeField] Sprite poisonSprite;

    // ホームで最後に座った位置
    [SerializeField] Vector3 sitPosition;
    [SerializeField] bool sitDirection;

    public void OnSit(Vector3 pos, bool dir)
    {
        sitPosition = pos;
        sitDirection = dir;
        MoveTo(pos, dir);
    }

    public void OnHomeMove()
    {
        MoveTo(sitPosition, sitDirection);
    }

    public void OnShopMove(Vector3 pos, bool dir)
    {
        MoveTo(pos, dir);
    }

    public void OnJudgeMove(Vector3 pos, bool dir)
    {
        MoveTo(pos, dir);
    }

    public void OnFly(Vector3 pos, bool dir)
    {
        MoveTo(pos, dir);
    }

    // 毒状態
    public void OnDown()
    {
        body.sprite = poisonSprite;
    }

    public void OnCure()
    {
        body.sprite = normalSprite;
    }

    void MoveTo(Vector3 pos, bool dir)
    {
        gameObject.SetActive(true);
        transform.position = pos;
        transform.setDirectionX(dir);
    }
}
