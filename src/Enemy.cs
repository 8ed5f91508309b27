using UnityEngine;

/// <summary>
/// The pest that comes to the home screen. Tapping it there beats it off; on the judge screen it only
/// stands by the balloon and cannot be tapped.
/// </summary>
public class Enemy : MonoBehaviour
{
    [SerializeField] Vector3 homePosition;
    [SerializeField] CircleCollider2D myCol;

    // BeatOffEnemyに渡す大きさ
    [SerializeField] bool size;

    public void OnHomeMove()
    {
        gameObject.SetActive(true);
        transform.position = homePosition;
        myCol.enabled = true;
    }

    public void OnJudgeMove(Vector3 pos, bool dir)
    {
        gameObject.SetActive(true);
        transform.position = pos;
        transform.setDirectionX(dir);
        myCol.enabled = false;
    }

    public void OnTap()
    {
        gameObject.SetActive(false);
        SingletonMonoBehaviourFast<GameManager>.Instance.EnemySE();
        SingletonMonoBehaviourFast<GameManager>.Instance.BeatOffEnemy(size);
    }
}
