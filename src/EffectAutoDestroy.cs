/*
 * Destroys a particle effect object once its particle system stops. OnEnable arms the check, and
 * Update destroys the object on the first frame its particle system is not playing.
 */
using UnityEngine;

public class EffectAutoDestroy : MonoBehaviour
{
    bool isStart = false;
    ParticleSystem particle;

    void Start()
    {
        particle = GetComponentInChildren<ParticleSystem>();
        if (null == particle)
        {
            Debug.LogError("没有粒子系统");
        }
    }


    void Update()
    {
        if (isStart)
        {
            if (!particle.isPlaying)
            {
                isStart = false;
                // Destroys the whole GameObject, so the effect cannot be reused.
                Destroy(this.gameObject);
            }
        }
    }

    private void OnEnable()
    {
        isStart = true;
    }

    private void OnDisable()
    {
        isStart = false;
        this.gameObject.SetActive(false);
    }
}
