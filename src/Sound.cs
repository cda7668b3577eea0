/*
 * Holds one static instance that plays a fixed audio source for each sound kind. The coin sound is
 * not restarted while it is already playing, and fireworks pick one of three sources at random.
 */
using UnityEngine;

public class Sound : MonoBehaviour
{
    public enum soundName {
        eat=1,
        fireworks=2,
        jinbi=3,
        fire=4,
        otherFire=5,
    }

    public static Sound instance;
    public static soundName moveSound;

    public AudioSource eat;
    public AudioSource jinbi;
    public AudioSource[] fireworks;
    public AudioSource fire;
    public AudioSource otherFire;

    void Awake()
    {
        instance = this;
    }

    public void Play(soundName name)
    {
        switch (name)
        {
            case soundName.eat:
                eat.Play();
                break;
            case soundName.jinbi:
                // Repeated requests while playing are ignored, so overlapping coin events do not
                // restart the clip.
                if (!jinbi.isPlaying)
                    jinbi.Play();
                break;
            case soundName.fireworks:
                // The draw covers 0–99: 0–49 plays source 0 (50%), 50–79 plays source 1 (30%) and
                // 80–99 plays source 2 (20%).
                int index = Random.Range(0, 100);
                if (index < 50)
                {
                    fireworks[0].Play();
                }
                else if (index < 80)
                {
                    fireworks[1].Play();
                }
                else
                {
                    fireworks[2].Play();
                }
              break;
            case soundName.fire:
                fire.Play();
                break;
            case soundName.otherFire:
                otherFire.Play();
                break;
        }
    }
}
