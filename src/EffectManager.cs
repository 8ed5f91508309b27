using UnityEngine;

/// <summary>
/// Plays the particle effects. Each prefab holds a ParticleSystem and myParticle, which destroys the
/// copy when it has played. The page forms place the effect at the centre of that page.
/// </summary>
public class EffectManager : MonoBehaviour
{
    [SerializeField] GameObject feverOkParticle;
    [SerializeField] GameObject feverMissParticle;
    [SerializeField] GameObject completeParticle;
    [SerializeField] GameObject useShowerItemParticle;
    [SerializeField] GameObject useRankItemParticle;
    [SerializeField] GameObject useTimeItemParticle;
    [SerializeField] GameObject poisonParticle;
    [SerializeField] GameObject correctParticle;
    [SerializeField] GameObject missParticle;
    [SerializeField] GameObject showerParticle;
    [SerializeField] GameObject feverStartParticle;

    // カメラ1ページ分の移動量
    [SerializeField] float pageWidth = 640f;

    public void FeverOkParticle(Vector3 position) { Play(feverOkParticle, position); }
    public void FeverMissParticle(Vector3 position) { Play(feverMissParticle, position); }
    public void CompleteParticle(Vector3 position) { Play(completeParticle, position); }
    public void UseShowerItemParticle(Vector3 position) { Play(useShowerItemParticle, position); }
    public void UseRankItemParticle(Vector3 position) { Play(useRankItemParticle, position); }
    public void UseTimeItemParticle(Vector3 position) { Play(useTimeItemParticle, position); }
    public void PoisonParticle(Vector3 position) { Play(poisonParticle, position); }

    public void CorrectParticle(int page) { Play(correctParticle, PagePosition(page)); }
    public void MissParticle(int page) { Play(missParticle, PagePosition(page)); }
    public void ShowerParticle(int page) { Play(showerParticle, PagePosition(page)); }
    public void FeverStartParticle(int page) { Play(feverStartParticle, PagePosition(page)); }

    Vector3 PagePosition(int page)
    {
        return new Vector3(pageWidth * page, 0f, 0f);
    }

    void Play(GameObject prefab, Vector3 position)
    {
        Instantiate(prefab, position, Quaternion.identity);
    }
}
