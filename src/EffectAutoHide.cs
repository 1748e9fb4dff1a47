/*
 * Hides a particle effect once its particle system stops, so the object can be shown again.
 * OnEnable arms the check, and Update deactivates the object on the first frame the particle
 * system is not playing. Re-enabling it with SetActive(true) arms the next check.
 */
using UnityEngine;

public class EffectAutoHide : MonoBehaviour
{
    bool isStart = false;
    ParticleSystem particle;
    // Use this for initialization
    void Start()
    {
        particle = GetComponentInChildren<ParticleSystem>();
        if (null == particle)
        {
            Debug.LogError("没有粒子系统");
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (isStart)
        {
            if (!particle.isPlaying)
            {
                isStart = false;
                // Deactivating the object triggers OnDisable, which clears the flag again.
                this.gameObject.SetActive(false);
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
