/*
 * Boot screen that loads the main scene after a countdown or the setup scene on demand. Start
 * launches the countdown coroutine only when NormalBoot is set. Update loads the setup scene
 * whenever S is pressed or OpenSetup is true, which can preempt the countdown.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using UnityEngine.UI;

public class SceneLoader : MonoBehaviour
{
    [Header("Scene Settings")]
    public string normalBootScene = "MainScene"; // The scene to load on normal boot
    public string setupScene = "SetupScene"; // The scene to load for setup

    [Header("Settings")]
    public bool NormalBoot = true;
    public bool OpenSetup = false;

    [Header("UI")]
    public Text countdownText; // Reference to the UI Text component
    public float countdownTime; // Countdown duration before loading NormalBoot
    public bool countdownActive;

    void Start()
    {
        if (NormalBoot)
        {
            StartCoroutine(Countdown());
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.S) || OpenSetup)
        {
            LoadSetupScene();
        }
    }

    IEnumerator Countdown()
    {
        countdownActive = true;

        // Counts down in whole seconds: a start of 3.5 shows 3.5, 2.5, 1.5, 0.5 and loads after
        // four seconds; zero or less loads at once.
        while (countdownTime > 0)
        {
            countdownText.text = string.Format("{0:F1}", countdownTime);
            yield return new WaitForSeconds(1f);
            countdownTime -= 1f;
        }

        LoadNormalScene();
    }

    void LoadNormalScene()
    {
        // An empty or null name logs a warning and no scene loads.
        if (!string.IsNullOrEmpty(normalBootScene))
        {
            SceneManager.LoadScene(normalBootScene);
        }
        else
        {
            Debug.LogWarning("Normal Boot Scene name is not set!");
        }
    }

    void LoadSetupScene()
    {
        if (!string.IsNullOrEmpty(setupScene))
        {
            SceneManager.LoadScene(setupScene);
        }
        else
        {
            Debug.LogWarning("Setup Scene name is not set!");
        }
    }
}
