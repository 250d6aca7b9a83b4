/*
 * Drives a Rigidbody-based first-person player and its cold meter. Update refreshes isFreez, then,
 * while controls are enabled, reads the crawl and lighter keys and advances currentFreeze, the
 * heartbeat and shiver sounds and the screen overlay. FixedUpdate turns input into velocity,
 * scaled by the freeze curve or replaced by the last entry of speedOverrides. Crawling lowers the
 * camera, shrinks the capsule and registers a speed override that stays until crawling stops.
 * Other components call in to set fire proximity, add or spend sticks, and start, escape or end a
 * fall through the ice, which disables controls until it is undone.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FirstPersonMovement : MonoBehaviour
{
    // Ссылка на Transform камеры (для vertical-сдвигов во время crawl)
    [Header("Camera")]
    public Transform cameraTransform;
    /// <summary>
    /// Stays null until the first crawl stores the camera's standing height, so later crawls
    /// restore that original value rather than a lowered one.
    /// </summary>
    private float? defaultCameraY = null;
    [Header("Collider")]
    public CapsuleCollider colliderToLower;
    private float? defaultColliderHeight = null;
    private Vector3 defaultColliderCenter;
    public float speed = 5f;

    // ========================= Бег =========================
    [Header("Running")]
    public bool canRun = true;
    public float runSpeed = 9;
    public KeyCode runningKey = KeyCode.LeftShift;
    public bool IsRunning { get; private set; }

    // ========================= Ползание =========================
    [Header("Crawling (lying on ice)")]
    public bool canCrawl = true;
    public KeyCode crawlKey = KeyCode.C;
    public float crawlSpeed = 2.5f;           // медленно
    public float crawlCameraY = 0.5f;         // локальная Y камеры в ползании
    public bool IsCrawling => isCrawling;

    // ========================= Замерзание =========================
    [Header("Freezing System")]
    public float maxFreeze = 200f;
    /// <summary>
    /// Freeze level above which the overlay and heartbeat start; stopWorkFreez is the separate
    /// level above which isFreez is set.
    /// </summary>
    public float StartFreeze = 80;
    public float stopWorkFreez = 120;
    public float freezeRateNearFire = -5f;    // отогревание у костра (в секунду)
    public float freezeRateNormal = 10f;       // обычное замерзание (в секунду)
    public float freezeRateOnIceBreak = 50f;// Урон от падения под лед
    /// <summary>
    /// Awake overwrites this with 10, so the Inspector value does not carry into play.
    /// </summary>
    public float currentFreeze = 0f;
    // Объекты предметов для визуализации в руках
    public GameObject lighterObject;          // Объект зажигалки в руке (модель)
    public AudioSource lighterSound;          // Звук зажигалки
    private bool isLighterActive = false;
    [Header("Lighter")]
    public KeyCode lighterKey = KeyCode.F;
    public float lighterHeatRate = -15f;      // Эффект зажигалки (отогревание)

    // Палки
    [Header("Sticks")]
    public int maxSticks = 3;
    /// <summary>
    /// Sticks and the lighter exclude each other: AddStick refuses while the lighter is on, and
    /// ToggleLighter refuses to light while any stick is held.
    /// </summary>
    private int currentSticks = 0;
    public GameObject[] stickObjects;         // Массив объектов палок
    public bool isFreez = false;



    // ========================= Визуал/звук замерзания =========================
    [Header("Freeze Effects")]
    public Image freezeOverlay;               // Оверлей для эффекта замерзания
    public AudioSource heartbeatSound;        // Звук сердцебиения
    public AudioSource freezingSound;         // Звук дрожи/замерзания
    public float minHeartbeatPitch = 0.8f;
    public float maxHeartbeatPitch = 1.5f;

    [Header("Freeze UI Settings")]
    [Range(0, 1)] public float freezeUIMinThreshold = 0.0f;
    [Range(0, 1)] public float freezeUIMaxThreshold = 0.8f;
    [Range(0, 1)] public float maxOverlayAlpha = 0.8f;
    [Header("Freeze Speed Penalty")]
    public AnimationCurve speedPenaltyCurve = AnimationCurve.EaseInOut(0, 1, 1, 0.3f);

    // Внутреннее состояние
    private Rigidbody rigidbody;
    private bool isNearFire = false;
    private bool controlsEnabled = true;
    private bool isFalling = false;
    private bool isCrawling = false;

    // Доступ к зажигалке
    private bool ZagIsActive = false;
    public void ActivateZagig()
    {
        ZagIsActive = true;
    }

    /// <summary>
    /// Only the last delegate in this list is used, and its value replaces the computed speed,
    /// freeze penalty included.
    /// </summary>
    public List<System.Func<float>> speedOverrides = new List<System.Func<float>>();

    private void Awake()
    {
        rigidbody = GetComponent<Rigidbody>();
        if (colliderToLower == null)
        {
            colliderToLower = GetComponent<CapsuleCollider>();
        }

        // Если камера не назначена, попробуем найти дочернюю камеру
        if (cameraTransform == null)
        {
            Camera camInChildren = GetComponentInChildren<Camera>();
            if (camInChildren != null) cameraTransform = camInChildren.transform;
        }
        currentFreeze = 10;

        // Изначально скрываем зажигалку
        if (lighterObject != null)
            lighterObject.SetActive(false);

        // With currentSticks at 0, this hides every stick model at startup.
        UpdateStickInHand();
        UpdateFreezeUI();
    }

    public bool IsLighterActive { get { return isLighterActive; } }

    private void Update()
    {
        // Checked before the controls gate, so isFreez still follows currentFreeze while controls
        // are off. The meter itself stops changing then, since UpdateFreezing runs below the
        // return.
        if (currentFreeze > stopWorkFreez)
        {
            isFreez = true;
        }
        else
        {
            isFreez = false;
        }

        if (!controlsEnabled) return;

        // Ползание по клавише
        if (canCrawl && Input.GetKeyDown(crawlKey))
        {
            ToggleCrawl();
        }

        // Зажигалка - только если подобрали В РУКУ
        if (Input.GetKeyDown(lighterKey))
        {
            ToggleLighter();
        }

        // Замораживание и визуал
        UpdateFreezing();
        UpdateFreezeSounds();
        UpdateFreezeUI();
    }
    public bool CanUseLighter()
    {
        return ZagIsActive;
    }
    private void ToggleLighter()
    {
        if (!ZagIsActive)
        {
            Debug.Log("Зажигалка ещё не получена!");
            return;
        }

        if (isLighterActive)
        {
            // Выключаем только свою зажигалку
            isLighterActive = false;
            if (lighterObject != null)
                lighterObject.SetActive(false);
            if (lighterSound != null)
                lighterSound.Stop();
            Debug.Log("Зажигалка выключена");
        }
        else
        {
            // Включаем только если НЕТ веток в руке
            if (currentSticks == 0)
            {
                isLighterActive = true;

                // Визуально показываем зажигалку
                if (lighterObject != null)
                    lighterObject.SetActive(true);

                // Звук включения
                if (lighterSound != null)
                    lighterSound.Play();

                Debug.Log("Зажигалка включена! Отогрев...");
            }
            else
            {
                Debug.Log("Нельзя использовать зажигалку, пока в руках ветки!");
            }
        }
    }

    // ========================= Вычисления freeze =========================

    private void UpdateFreezing()
    {
        float deltaFreeze = 0f;

        // Логика костра
        if (isNearFire)
        {
            deltaFreeze = freezeRateNearFire * Time.deltaTime;
        }
        else
        {
            deltaFreeze = freezeRateNormal * Time.deltaTime;
        }

        // Логика зажигалки
        if (isLighterActive)
        {
            // Lighter heat adds to the fire or cold rate: with defaults, the meter falls 5 per
            // second away from a fire and 20 per second beside one.
            deltaFreeze += lighterHeatRate * Time.deltaTime;
        }

        currentFreeze += deltaFreeze;
        currentFreeze = Mathf.Clamp(currentFreeze, 0, maxFreeze);
    }





    // ========================= UI Фриза =========================
    private void UpdateFreezeUI()
    {
        if (freezeOverlay != null)
        {
            float freezeRatio = currentFreeze / maxFreeze;

            // Похолодание отображается только выше StartFreeze
            float startRatio = StartFreeze / maxFreeze;
            // Если заморозка выше порога начала
            float overlayAlpha = 0f;
            // At or below StartFreeze, the overlay is fully transparent.
            if (currentFreeze > StartFreeze)
            {
                if (freezeRatio >= freezeUIMaxThreshold)
                {
                    overlayAlpha = maxOverlayAlpha; // максимум после порога
                }
                else
                {
                    // линейная интерполяция от 0 до maxOverlayAlpha
                    float t = (freezeRatio - startRatio) / (freezeUIMaxThreshold - startRatio);
                    // Example with maxFreeze 200 and StartFreeze 80: startRatio is 0.4, so at
                    // freeze 120 the ratio 0.6 gives t = 0.2 / 0.4 = 0.5 and alpha 0.4. From 160
                    // upward, alpha stays at 0.8.
                    overlayAlpha = Mathf.Lerp(0f, maxOverlayAlpha, t);
                }
            }

            // Применяем прозрачность
            Color overlayColor = freezeOverlay.color;
            overlayColor.a = overlayAlpha;
            freezeOverlay.color = overlayColor;
        }

    }

    // ========================= Позиция ближайшего льда =========================
    private Vector3 FindNearestIcePosition(Vector3 position)
    {
        // Scans every object tagged Ice; the first of equally near ones wins, and with none the
        // given position is returned as is.
        GameObject[] iceObjects = GameObject.FindGameObjectsWithTag("Ice");
        if (iceObjects.Length == 0)
        {
            Debug.LogWarning("Нет объектов с тегом Ice на сцене!");
            return position;
        }
        GameObject nearestIce = null;
        float minDistance = float.PositiveInfinity;

        foreach (GameObject iceObj in iceObjects)
        {
            float dist = Vector3.Distance(position, iceObj.transform.position);
            if (dist < minDistance)
            {
                minDistance = dist;
                nearestIce = iceObj;
            }
        }

        if (nearestIce != null)
        {
            Vector3 pos = nearestIce.transform.position;
            pos.y += 1f; // поднять над поверхностью льда
            return pos;
        }

        return position;
    }

    // ========================= Звуки freeze =========================
    private void UpdateFreezeSounds()
    {
        if (currentFreeze > StartFreeze)
        {
            float freezeRatio = currentFreeze / maxFreeze;
            float startRatio = StartFreeze / maxFreeze;
            // Rescales freeze from StartFreeze..maxFreeze to 0..1: with defaults, freeze 140 gives
            // 0.5, so pitch is 1.15 and volume 0.5.
            float soundIntensity = Mathf.Clamp01((freezeRatio - startRatio) / (1f - startRatio));

            if (!heartbeatSound.isPlaying)
                heartbeatSound.Play();

            heartbeatSound.pitch = Mathf.Lerp(minHeartbeatPitch, maxHeartbeatPitch, soundIntensity);
            heartbeatSound.volume = Mathf.Lerp(0.2f, 0.8f, soundIntensity);

            // The shiver sound only starts above half of maxFreeze, but it keeps playing until
            // freeze falls to StartFreeze or below.
            if (!freezingSound.isPlaying && freezeRatio > 0.5f)
                freezingSound.Play();
        }
        else
        {
            if (heartbeatSound.isPlaying) heartbeatSound.Stop();
            if (freezingSound.isPlaying) freezingSound.Stop();
        }
    }

    // ========================= Ползание =========================
    private void ToggleCrawl()
    {
        if (!isCrawling)
            StartCrawl();
        else
            StopCrawl();
    }
    [Header("Fall & QTE")]
    public float fallDepth = -2f;        // насколько игрок уходит вниз
    public float fallDuration = 0.6f;    // время погружения
    public Vector3 escapeOffset = new Vector3(1.5f, 0, 0);
    private void StartCrawl()
    {
        if (isCrawling) return;

        // Запоминаем базовые параметры, если ещё не запомнили
        if (!defaultColliderHeight.HasValue && colliderToLower != null)
        {
            // Captured only on the first crawl, while the capsule is still at full height.
            defaultColliderHeight = colliderToLower.height;
            defaultColliderCenter = colliderToLower.center;
        }
        if (cameraTransform != null && !defaultCameraY.HasValue)
        {
            defaultCameraY = cameraTransform.localPosition.y;
        }

        // Сдвигаем камеру вниз во время ползания
        if (cameraTransform != null && defaultCameraY.HasValue)
        {
            Vector3 lp = cameraTransform.localPosition;
            lp.y = crawlCameraY;
            cameraTransform.localPosition = lp;
        }

        // Сжимаем колайдер, чтобы игрок стал потоньше
        if (colliderToLower != null && defaultColliderHeight.HasValue)
        {
            // Shrinks by as much as the camera drops, or by half the height if no camera is known.
            // With the camera at 1.6, crawlCameraY 0.5 and height 2, the capsule becomes 0.9 tall.
            float delta = defaultCameraY.HasValue ? (defaultCameraY.Value - crawlCameraY) : (defaultColliderHeight.Value * 0.5f);
            colliderToLower.height = Mathf.Max(defaultColliderHeight.Value - delta, 0f);
            // Recentres so the shortened capsule spans from the local origin up to its new height.
            colliderToLower.center = Vector3.up * colliderToLower.height * 0.5f;
        }
        isCrawling = true;
        // Registers SpeedOverride, which makes FixedUpdate use crawlSpeed directly.
        SetSpeedOverrideActive(true);
    }

    private void StopCrawl()
    {
        if (!isCrawling) return;

        // Возвращаем камеру
        if (cameraTransform != null && defaultCameraY.HasValue)
        {
            Vector3 lp = cameraTransform.localPosition;
            lp.y = defaultCameraY.Value;
            cameraTransform.localPosition = lp;
        }

        // Возвращаем колайдер
        if (colliderToLower != null && defaultColliderHeight.HasValue)
        {
            colliderToLower.height = defaultColliderHeight.Value;
            // Restores the saved centre rather than height / 2, so a capsule that did not start at
            // the origin returns exactly.
            colliderToLower.center = defaultColliderCenter;
        }

        isCrawling = false;
        SetSpeedOverrideActive(false);
    }

    // ========================= Движение (FixedUpdate) =========================
    private void FixedUpdate()
    {
        if (!controlsEnabled)
        {
            // Horizontal motion is zeroed while vertical velocity is kept, so gravity still acts.
            rigidbody.velocity = new Vector3(0, rigidbody.velocity.y, 0);
            return;
        }
        if (isFalling)
        {
            rigidbody.velocity = new Vector3(0, rigidbody.velocity.y, 0);
            return;
        }
        // Crawling rules out running even if the run key is held.
        bool canDoRun = canRun && !isCrawling;
        IsRunning = canDoRun && Input.GetKey(runningKey);

        // Базовый выбор скорости: бег или обычный шаг
        float targetSpeed = IsRunning ? runSpeed : speed;

        // Ползание переопределяет скорость (медленно)
        if (isCrawling)
        {
            targetSpeed = crawlSpeed;
        }

        // ===== ЗАМЕДЛЕНИЕ ОТ ФРИЗА =====
        float freezeRatio = currentFreeze / maxFreeze;     // 0..1
        float freezeMultiplier = speedPenaltyCurve.Evaluate(freezeRatio); // определяй кривую в инспекторе
        targetSpeed *= freezeMultiplier;

        // Корректно применяем динамическое переопределение (апдейтед override)
        if (speedOverrides.Count > 0)
        {
            targetSpeed = speedOverrides[speedOverrides.Count - 1].Invoke();
        }

        Vector2 targetVelocity = new Vector2(Input.GetAxis("Horizontal") * targetSpeed, Input.GetAxis("Vertical") * targetSpeed);
        // Axes are rotated by the body's facing, so movement is relative to that facing, and the
        // current vertical velocity is passed through.
        rigidbody.velocity = transform.rotation * new Vector3(targetVelocity.x, rigidbody.velocity.y, targetVelocity.y);
    }

    private void SetSpeedOverrideActive(bool state)
    {
        if (state)
        {
            // Delegates from the same method and instance compare equal, so the Contains check
            // keeps SpeedOverride from being listed twice.
            if (!speedOverrides.Contains(SpeedOverride))
                speedOverrides.Add(SpeedOverride);
        }
        else
        {
            if (speedOverrides.Contains(SpeedOverride))
                speedOverrides.Remove(SpeedOverride);
        }
    }

    private float SpeedOverride()
    {
        return crawlSpeed;
    }

    // ========================= Вызовы извне =========================
    public void SetNearFire(bool near)
    {
        // Campfire calls this on every physics step a player stays in its zone, so this log
        // repeats while standing there.
        isNearFire = near;
        Debug.Log(near ? "У костра! Отогрев..." : "Отошёл от костра. Холодно!");
    }
    // Добавление freeze при резком действии (например, выстрел)
    public void AddFreeze(float amount)
    {
        // Capped at maxFreeze but not floored; a negative amount can go below 0 until the next
        // UpdateFreezing clamp.
        currentFreeze = Mathf.Min(currentFreeze + amount, maxFreeze);
        Debug.Log($"Резкое замерзание! +{amount} freeze");
        UpdateFreezeUI(); // Обновляем UI если нужно
    }
    // ========================= Палки (отдельно от зажигалки) =========================
    public void AddStick()
    {
        // Нельзя в руки брать палки, если держишь зажигалку
        if (isLighterActive)
        {
            Debug.Log("Нельзя подобрать ветку, пока зажигалка в руке! Выключите зажигалку (F)");
            return;
        }

        // Pickups beyond maxSticks are ignored without a log.
        if (currentSticks < maxSticks)
        {
            currentSticks++;
            UpdateStickInHand();
            Debug.Log($"Подобрал ветку. Теперь: {currentSticks}/{maxSticks}");

            // Refreshes the campfire key hint, which may now need to appear.
            var campfireInteraction = GetComponent<CampfireInteraction>();
            if (campfireInteraction != null)
            {
                campfireInteraction.UpdateHint();
            }
        }
    }

    private void UpdateStickInHand()
    {
        for (int i = 0; i < stickObjects.Length; i++)
        {
            // The first currentSticks entries are shown, so entries at or past maxSticks never
            // show; null slots are skipped.
            if (stickObjects[i] != null)
                stickObjects[i].SetActive(i < currentSticks);
        }
    }

    public bool HasSticks() => currentSticks > 0;

    public int UseStick()
    {
        if (currentSticks > 0)
        {
            currentSticks--;
            UpdateStickInHand();
            Debug.Log($"Использовал ветку. Осталось: {currentSticks}");

            var campfireInteraction = GetComponent<CampfireInteraction>();
            if (campfireInteraction != null)
            {
                campfireInteraction.UpdateHint();
            }

            // Returns the number of sticks spent, 1 or 0.
            return 1;
        }
        return 0;
    }
    public int GetStickCount() => currentSticks;

    // ========================= Смерть от провала под лёд =========================
    public void StartFallIntoIceHole()
    {
        if (isFalling) return;
        isFalling = true;
        // Disabling controls also stops freeze updates in Update and zeroes horizontal velocity in
        // FixedUpdate.
        controlsEnabled = false;
        // With defaults this adds 50, going through AddFreeze so the overlay updates at once.
        AddFreeze(freezeRateOnIceBreak);
        StartCoroutine(FallAnimationRoutine());
    }

    private IEnumerator FallAnimationRoutine()
    {
        float elapsed = 0f;
        Vector3 startPos = transform.position;
        // Abs makes the sink always go downward, whatever the sign of fallDepth.
        Vector3 targetPos = startPos + Vector3.down * Mathf.Abs(fallDepth);

        // Отключаем коллайдер, чтобы провалиться сквозь лёд
        if (colliderToLower)
            colliderToLower.enabled = false;

        while (elapsed < fallDuration)
        {
            // Lerp by elapsed time: with fallDuration 0.6, the player is halfway down after 0.3
            // seconds.
            transform.position = Vector3.Lerp(startPos, targetPos, elapsed / fallDuration);
            elapsed += Time.deltaTime;
            yield return null;
        }
        // The loop exits before reaching t = 1, so the target is set explicitly.
        transform.position = targetPos;
    }

    public void EscapeFromFall(Vector3 iceHolePosition)
    {
        // Stops the sinking coroutine, along with any other coroutine on this component, before
        // teleporting.
        StopAllCoroutines();

        // Находим ближайшую плашку льда
        Vector3 escapePosition = FindNearestIcePosition(iceHolePosition);

        // Places the player 1 unit above the nearest Ice object, or at iceHolePosition if there is
        // none.
        transform.position = escapePosition;
        // Clears the speed gained while sinking, so the player is not carried down again.
        rigidbody.velocity = Vector3.zero;

        // Re-enables the capsule that FallAnimationRoutine disabled.
        if (colliderToLower)
            colliderToLower.enabled = true;

        isFalling = false;
        controlsEnabled = true;
        Debug.Log("Выбрались из пролома на ближайший лёд!");
    }
    public void DieByFalling()
    {
        Debug.Log("Игрок провалился и погиб");
        // Only input is blocked; isFalling is left unchanged and no other state is reset.
        controlsEnabled = false;
    }
}
