/*
 * Runs a campfire that burns down over time and can be fed or relit. Start adds a trigger sphere
 * as the heat zone, finds the child particles and light, and sets up two audio sources. Update
 * counts the burn time down and drives the light flicker and crackle volume from the time left.
 * When the time reaches zero, Update puts the fire out. The trigger callbacks tell a
 * FirstPersonMovement in the zone whether it is being warmed, and FeedFire either extends a
 * burning fire or relights a dead one.
 */
using UnityEngine;

public class Campfire : MonoBehaviour
{
    [Header("Fire Settings")]
    public float fireRadius = 5f;
    public int requiredSticksToFeed = 1;
    /// <summary>
    /// Seconds of burn a new or relit fire gets; each feed adds half of this, with no upper cap.
    /// </summary>
    public float burnDuration = 10f;

    [Header("Light Flicker")]
    public float minIntensity = 1.5f;
    public float maxIntensity = 2.5f;
    public float flickerSpeed = 2f;

    [Header("Sound Effects")]
    public AudioClip fireBurningSound;
    public AudioClip fireFeedSound;
    public AudioClip fireStartSound;
    public AudioClip fireStopSound;

    private bool isBurning = true;
    private float currentBurnTime;
    private ParticleSystem fireParticles;
    private Light fireLight;
    public GameObject particls;
    private SphereCollider heatZone;
    private float baseIntensity;
    /// <summary>
    /// Gives this fire its own row in the Perlin noise, so several fires do not flicker in step.
    /// </summary>
    private float randomOffset;
    private AudioSource audioSource;
    /// <summary>
    /// A separate source for the crackle loop, so PlayOneShot effects on the other source and
    /// stopping the loop do not cut each other off.
    /// </summary>
    private AudioSource loopAudioSource;

    void Start()
    {
        fireParticles = GetComponentInChildren<ParticleSystem>();
        fireLight = GetComponentInChildren<Light>();

        // The zone radius is in this object's local space, so it scales with the transform.
        heatZone = gameObject.AddComponent<SphereCollider>();
        heatZone.isTrigger = true;
        heatZone.radius = fireRadius;

        currentBurnTime = burnDuration;
        
        if (fireLight != null)
        {
            baseIntensity = fireLight.intensity;
            randomOffset = Random.Range(0f, 100f);
        }

        audioSource = GetComponent<AudioSource>();
        if (audioSource == null)
            audioSource = gameObject.AddComponent<AudioSource>();

        // Настройка отдельного AudioSource для зацикленного звука горения
        loopAudioSource = gameObject.AddComponent<AudioSource>();
        loopAudioSource.loop = true;
        loopAudioSource.playOnAwake = false;
        loopAudioSource.volume = 0.5f;
        
        if (isBurning && fireBurningSound != null)
        {
            loopAudioSource.clip = fireBurningSound;
            loopAudioSource.Play();
        }
    }

    void Update()
    {
        if (!isBurning) return;

        currentBurnTime -= Time.deltaTime;
        // This is computed before the burnout check; a fed fire can push it above 1, and the clamp
        // below absorbs that.
        float burnRatio = currentBurnTime / burnDuration;

        if (currentBurnTime <= 0)
        {
            isBurning = false;
            if (fireParticles != null) fireParticles.Stop();
            if (fireLight != null) fireLight.enabled = false;
            particls.SetActive(false);

            if (loopAudioSource.isPlaying)
                loopAudioSource.Stop();

            if (fireStopSound != null)
                audioSource.PlayOneShot(fireStopSound);

            Debug.Log("Костёр погас!");
        }

        if (fireLight != null && isBurning)
        {
            float noise = Mathf.PerlinNoise(Time.time * flickerSpeed, randomOffset);
            // Example with burnDuration 10 and 5 seconds left: ratio 0.5 gives factor 0.75, so
            // intensity is Lerp(1.5, 2.5, noise) times 0.75 and volume is Lerp(0.2, 0.8, 0.75) =
            // 0.65. The factor stays at 1 while at least two thirds of the duration remains.
            float intensityFactor = Mathf.Clamp01(burnRatio * 1.5f);
            float targetIntensity = Mathf.Lerp(minIntensity, maxIntensity, noise) * intensityFactor;
            fireLight.intensity = targetIntensity;

            // Звук горения становится тише при затухании
            loopAudioSource.volume = Mathf.Lerp(0.2f, 0.8f, intensityFactor);
        }
    }

    void OnTriggerStay(Collider other)
    {
        // Only a burning fire warms, so a fire that goes out stops warming the player inside.
        if (other.CompareTag("Player"))
        {
            FirstPersonMovement player = other.GetComponent<FirstPersonMovement>();
            if (player != null) player.SetNearFire(isBurning);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            FirstPersonMovement player = other.GetComponent<FirstPersonMovement>();
            if (player != null) player.SetNearFire(false);
        }
    }

    public void FeedFire()
    {
        if (isBurning)
        {
            // Example: with burnDuration 10 and 3 seconds left, a feed leaves 8 seconds.
            currentBurnTime += burnDuration / 2f;
            if (fireFeedSound != null)
                audioSource.PlayOneShot(fireFeedSound);
            Debug.Log($"Костёр разгорелся! Осталось: {currentBurnTime:F1} сек");
            particls.SetActive(true);
            if (fireParticles != null)
            {
                fireParticles.Play();
            }
            if (fireBurningSound != null && !loopAudioSource.isPlaying)
            {
                loopAudioSource.clip = fireBurningSound;
                loopAudioSource.Play();
            }
        }
        else
        {
            // Relighting starts a full burnDuration from scratch.
            isBurning = true;
            currentBurnTime = burnDuration;
            if (fireParticles != null)
            {
                fireParticles.Play();
            }
            if (fireLight != null)
            {
                fireLight.enabled = true;
            }
            particls.SetActive(true);

            if (fireStartSound != null)
                audioSource.PlayOneShot(fireStartSound);

            if (fireBurningSound != null)
            {
                loopAudioSource.clip = fireBurningSound;
                loopAudioSource.Play();
            }

            Debug.Log("Костёр зажёгся!");
        }
    }

    public bool IsBurning() => isBurning;
}
