/*
 * Static screen crossfade: it captures the current frame, shows it on a full-screen overlay that
 * survives scene loads, and fades it out. BeginEffect captures the frame, shows the overlay and
 * leaves it up until EndEffect fades and destroys it. StartEffect does both in one go. isActive
 * covers the span from the start of the capture to teardown. While it is set, BeginEffect and
 * StartEffect only fire their callbacks and EndEffect runs the fade. Coroutines run through
 * CoroutineHelper because the class is static and has no MonoBehaviour of its own.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;
using System.Collections;
using NorleTia;

public static class CrossfadeEffect
{
    /// <summary>
    /// Set at the start of Begin or Start and cleared only at the end of EffectRoutine.
    /// </summary>
    public static bool isActive { get; private set; } = false;

    /// <summary>
    /// Overlay instance created from the prefab; if it still exists when Begin or Start runs, they
    /// throw.
    /// </summary>
    [CanBeNull]
    private static GameObject _gameObject;
    [CanBeNull]
    private static Camera _camera;
    [CanBeNull]
    private static SpriteRenderer _back;
    [CanBeNull]
    private static Texture2D _texture;

    /// <summary>
    /// Waits for the end of the frame so the whole rendered frame is available, then copies the
    /// full screen into a new RGB24 texture without mipmaps.
    /// </summary>
    private static IEnumerator GetScreenShot()
    {
        yield return new WaitForEndOfFrame();

        _texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        _texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        _texture.Apply();
    }

    static IEnumerator Start(float fadeTime = 0.3f, Action onBeforeFade = null, Action onAfterFade = null)
    {
        isActive = true;

        if (_gameObject != null)
        {
            throw new Exception("Multiple CrossfadeEffect calling");
        }

        // Without render target support no capture is made and the callbacks fire at once.
        if (SystemInfo.supportedRenderTargetCount <= 0)
        {
            onBeforeFade.Fire();
            onAfterFade.Fire();
            yield break;
        }

        // The capture finishes before onBeforeFade runs, so changes the callback makes happen
        // behind the captured frame once the overlay is created.
        yield return CoroutineHelper.Start(GetScreenShot());

        onBeforeFade.Fire();
        CreateObjects();

        // The fade only starts when an overlay was created.
        if (_gameObject != null)
        {
            CoroutineHelper.Start(EffectRoutine(fadeTime, onAfterFade));
        }
    }

    static IEnumerator Begin(Action onBeforeFade = null)
    {
        isActive = true;

        if (_gameObject != null)
        {
            throw new Exception("Multiple CrossfadeEffect calling");
        }

        if (SystemInfo.supportedRenderTargetCount <= 0)
        {
            onBeforeFade.Fire();
            yield break;
        }

        yield return CoroutineHelper.Start(GetScreenShot());

        onBeforeFade.Fire();
        CreateObjects();
    }

    public static void BeginEffect(Action onBeforeFade = null)
    {
        if (!isActive)
        {
            CoroutineHelper.Start(Begin(onBeforeFade));
        }
        else
        {
            // Already active: no new capture is made, only the callback runs.
            onBeforeFade.Fire();
        }
    }

    public static void EndEffect(float fadeTime = 0.5f, Action onAfterFade = null)
    {
        if (isActive)
        {
            // EffectRoutine does the fade and the teardown, and clears isActive.
            CoroutineHelper.Start(EffectRoutine(fadeTime, onAfterFade));
        }
        else
        {
            onAfterFade.Fire();
        }
    }

    public static IEnumerator EndEffectAndWaitWhileActive(float fadeTime = 0.5f)
    {
        if (!isActive)
        {
            yield break;
        }

        EndEffect(fadeTime);

        // Polls each frame until EffectRoutine clears isActive, so callers can yield on the whole
        // fade.
        while (isActive)
        {
            yield return null;
        }
    }

    public static void StartEffect(float fadeTime = 0.3f, Action onBeforeFade = null, Action onAfterFade = null)
    {
        if (!isActive)
        {
            CoroutineHelper.Start(Start(fadeTime, onBeforeFade, onAfterFade));
        }
        else
        {
            onBeforeFade.Fire();
            onAfterFade.Fire();
        }
    }

    private static GameObject Instantiate()
    {
        // Loads the overlay prefab by name from a Resources folder; logs an error and returns null
        // when it is missing.
        var prefab = Resources.Load("CrossfadeEffect") as GameObject;
        if (prefab != null)
        {
            return GameObject.Instantiate(prefab, Vector3.zero, Quaternion.identity);
        }
        Log.Error($"CrossfadeEffect prefab not loaded!");
        return null;
    }

    private static void CreateObjects()
    {
        _gameObject = Instantiate();

        if (_gameObject == null)
        {
            return;
        }

        // Kept across scene loads so the overlay stays up while the next scene loads.
        GameObject.DontDestroyOnLoad(_gameObject);

        _camera = _gameObject.GetComponentInChildren<Camera>();
        _back = _gameObject.GetComponentInChildren<SpriteRenderer>();

        if (_back == null)
        {
            return;
        }

        if (_texture != null)
        {
            // The pivot at the center places the sprite centered on its transform.
            _back.sprite = Sprite.Create(_texture, new Rect(0.0f, 0.0f, _texture.width, _texture.height), new Vector2(0.5f, 0.5f));
        }

        _back.transform.position = new Vector3(0, 0, 1);

        if (_camera != null)
        {
            // Half the sprite height fits the sprite vertically in the orthographic view. With the
            // default 100 pixels per unit, a 1080 pixel high capture is 10.8 units tall, so the
            // size is 5.4.
            _camera.orthographicSize = _back.bounds.size.y / 2.0f;
        }
    }

    /// <summary>
    /// Fades the overlay alpha from 1 to 0 over fadeTime. It then destroys the sprite, texture and
    /// overlay, and clears isActive before calling onAfterFade.
    /// </summary>
    private static IEnumerator EffectRoutine(float fadeTime, Action onAfterFade)
    {
        float time = fadeTime;

        yield return new WaitForEndOfFrame();

        while (time > 0.0f)
        {
            time -= Time.deltaTime;
            if (_back != null)
            {
                // Example: fadeTime 0.5 with 0.1 second frames gives alpha 0.8, 0.6, 0.4 and so
                // on.
                _back.color = new Color(1.0f, 1.0f, 1.0f, time / fadeTime);
            }
            yield return new WaitForEndOfFrame();
        }

        if (_texture != null)
        {
            if (_back != null && _back.sprite != null)
            {
                GameObject.Destroy(_back.sprite);
            }
            GameObject.Destroy(_texture);
        }

        _texture = null;
        _camera = null;
        _back = null;

        // Unity compares a destroyed object as equal to null, and the checks in Begin and Start
        // rely on that, since the field is not cleared here.
        GameObject.Destroy(_gameObject);
        isActive = false;

        onAfterFade.Fire();
    }
}
