/*
 * Keeps one scene changer alive across scenes and hides each scene change behind a fade. Load
 * stores the target and sets _update to Fadeout, and Update runs whatever step _update holds each
 * frame. Fadeout fills the fade panel and starts an async load with activation held back. FadeIdle
 * then saves, lets the scene activate and waits for it, and Fadein clears the panel.
 * FadeinComplete hides the loading object and runs FadeinFinish once.
 */
using UnityEngine;
using System;
using ObveZa;
using UnityEngine.SceneManagement;

public class SceneManager2 : MonoBehaviour
{
    public static SceneManager2 instance { get; private set; }

    // Scenes by name, for Load(scene.ToString()); NONE loads nothing.
    public enum Scene
    {
        NONE = 0,
        Cage,
    }

    public GameObject loading;

    public UIPanel fadeSprite;
    public float fadeTime;

    public UIPanel tutorial;

    private float fadeTimer;

    public System.Action FadeinFinish;

    /// <summary>
    /// The current per-frame step of the transition, or null when idle; each step assigns the one
    /// after it.
    /// </summary>
    private System.Action _update;
    private string _nextSceneName;

    void Awake()
    {
        if (instance != null)
        {
            // A later copy removes only this component and returns, so the first copy stays the
            // instance.
            Destroy(this);
            return;
        }

        instance = this;

        DontDestroyOnLoad(gameObject);

        _update = null;
        // Because the timer starts at fadeTime, the first Fadeout ends on its first frame; after a
        // Fadein the timer is 0, so later fade-outs take the full fadeTime.
        fadeTimer = fadeTime;

        if (!fadeSprite)
        {
            Debug.LogError("fadeSprite");
        }
    }

    void Update()
    {
        UpdateTutorial();

        if (_update != null)
        {
            _update();
        }
    }

    public void Load(string sceneName)
    {
        // A transition is running until FadeIdle clears the name, so calls made meanwhile are
        // dropped.
        if (!string.IsNullOrEmpty(_nextSceneName))
        {
            return;
        }

        // Saving happens during the transition only when the scene being left is one of these
        // four.
        isSave = (SceneManager.GetActiveScene().name == "Cage" || SceneManager.GetActiveScene().name == "Babyroom" || SceneManager.GetActiveScene().name == "Paradise" || SceneManager.GetActiveScene().name == "Stage");

        Time.timeScale = 1.0f;
        Resources.LoadStop = true;
        
        _nextSceneName = sceneName;

        MainManager.instance.DisplayFillter = true;

        loading.SetActive(true);

        _update = Fadeout;
    }

    private void Fadeout()
    {
        fadeTimer += Time.deltaTime;
        fadeSprite.alpha = fadeTimer / fadeTime;

        if (tutorial != null)
        {
            tutorial.alpha = fadeTimer / fadeTime;
        }

        if (fadeTimer < fadeTime)
        {
            return;
        }

        fadeTimer = fadeTime;
        fadeSprite.alpha = 1f;

        if (tutorial != null)
        {
            tutorial.alpha = 1f;
        }

        _asyncOperation = SceneManager.LoadSceneAsync(_nextSceneName);
        // Holding activation back lets FadeIdle save while the old scene is still loaded.
        _asyncOperation.allowSceneActivation = false;

        _update = FadeIdle;
    }

    AsyncOperation _asyncOperation = null;

    bool isSave;
    private void FadeIdle()
    {
        // Runs one case per frame and advances _fadeIdle only when a case finishes; cases 2 and 3
        // return early to wait.
        switch (_fadeIdle)
        {
            case 0:
                if (isSave)
                {
                    SaveData.instance.SaveOtherData();
                }
                break;
            case 1:
                if (isSave)
                {
                    SaveData.instance.Save();
                }
                break;
            case 2:
                // With activation held, Unity stops progress at 0.9, so reaching 0.9 means loading
                // has finished.
                if (_asyncOperation.progress < 0.9f)
                {
                    return;
                }
                _asyncOperation.allowSceneActivation = true;
                break;
            case 3:
                if (!_asyncOperation.isDone)
                {
                    return;
                }
                break;
            case 4:
                _nextSceneName = null;
                _update = Fadein;
                _fadeIdle = 0;
                return;
        }
        _fadeIdle++;
    }

    private void Fadein()
    {
        fadeTimer -= Time.deltaTime;
        fadeSprite.alpha = fadeTimer / fadeTime;

        if (tutorial != null)
        {
            tutorial.alpha = fadeTimer / fadeTime;
        }

        if (fadeTimer > 0f)
        {
            return;
        }

        fadeTimer = 0f;
        fadeSprite.alpha = 0f;

        _update = FadeinComplete;
    }
    int _fadeIdle = 0;
    private void FadeinComplete()
    {
        _update = null;

        loading.SetActive(false);
        MainManager.instance.DisplayFillter = false;

        // The handler is cleared after it runs, so it fires for one transition only.
        if (FadeinFinish != null)
        {
            FadeinFinish();
            FadeinFinish = null;
        }
    }
    private void UpdateTutorial()
    {
    }
}
