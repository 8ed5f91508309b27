/*
 * Generic lazy singleton for MonoBehaviours. Instance finds the component on objects tagged with
 * findTags, and Awake registers the first instance and removes later duplicates.
 */
using UnityEngine;

/// <summary>
/// MonoBehaviour を継承した Singleton ClassのGenericクラス
/// タグにより復数の同一クラスが存在する場合に対応
/// 処理が重複した場合は、スクリプトをアタッチしているコンポーネントを削除する
/// </summary>
public abstract class SingletonMonoBehaviourFast<T> : MonoBehaviour where T : SingletonMonoBehaviourFast<T> {
    // 検索対象のタグ
    protected static readonly string[] findTags = new string[]{ "GameController" };

    /// <summary> インスタンス </summary>
    protected static T instance = default(T);

    /// <summary> インスタンスにアクセスするためのプロパティ </summary>
    public static T Instance {
        get {
            // The search runs again on each access while nothing is found.
            if (instance == null) {
                System.Type t = typeof(T);

                foreach(string tag in findTags) {
                    GameObject[] objs = GameObject.FindGameObjectsWithTag(tag);
                    foreach(GameObject obj in objs) {
                        // Returns the first object carrying T, in tag order, then object order.
                        instance = (T)obj.GetComponent(t);
                        if(instance != null)
                            return instance;
                    }
                }

                // Only warns, so Instance can still return null and callers must cope.
                Debug.LogWarning(string.Format("{0} is not found", t.Name));
            }

            return instance;
        }
    }

    protected virtual void Awake() {
         CheckInstance();
    }

    /// <summary>
    /// Returns true when this becomes or already is the instance.
    /// </summary>
    protected bool CheckInstance() {
        if (instance == null) {
            instance = (T) this;
            return true;
        } else if (Instance == this) {
            return true;
        }
        // Removes only this component, not its GameObject.
        Destroy(this);
        return false;
    }
}
