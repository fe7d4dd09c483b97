/*
 * Update plays four x-ray features that are set externally through their bool flags, each advanced
 * one frame at a time by its play method. A play method shows its tick and holds its UI and mesh
 * animator bools true while countdown is positive. It then clears them, calls countdownreset and
 * lowers its own flag. countdown is a single field shared by all four. Once all ticks are on and
 * no feature is running, Update raises ResetApp.
 */
using UnityEngine;

public class Veldaza_GameDirector : MonoBehaviour
{
    public HotSpotManagerTalrotec HotSpotManager;

    public Animator UiAnimation;
    public Animator MeshAnimtion;


    public Animator VideoAnimation;
    public GameObject endVideo;
    public bool hyperzone = false;
    public GameObject hyperzonetick;
    public bool Strike = false;
    public GameObject striketick;
    public bool Rods = false;
    public GameObject rodstick;
    public bool Lightlock = false;
    public GameObject locktick;
    public bool endApp = false;
    public bool ResetApp = false;
    public float TimeInXray;
    public float countdown;
    public float videolenght;
    void Start()
    {
        // Each feature's countdown starts from TimeInXray.
        countdown = TimeInXray;
    }
    public void playHyperzone()
    {
        hyperzonetick.gameObject.SetActive(true);
        // With TimeInXray 5, the bools stay true for about 5 seconds of frames. The frame after
        // countdown reaches zero runs the else branch once, which ends the feature.
        if (countdown > 0)
        {
            countdown -= Time.deltaTime;
            UiAnimation.SetBool("UIHyper", true);
            MeshAnimtion.SetBool("XrayHyper", true);
        }
        else
        {
            UiAnimation.SetBool("UIHyper", false);
            MeshAnimtion.SetBool("XrayHyper", false);
            countdownreset();
            hyperzone = false;
        }
    }
    public void playStrike()
    {
        striketick.gameObject.SetActive(true);
        if (countdown > 0)
        {
            countdown -= Time.deltaTime;
            UiAnimation.SetBool("UIStrike", true);
            MeshAnimtion.SetBool("XrayStrike", true);
        }
        else
        {
            UiAnimation.SetBool("UIStrike", false);
            MeshAnimtion.SetBool("XrayStrike", false);
            countdownreset();
            Strike = false;
        }
    }
    public void playRods()
    {
        rodstick.gameObject.SetActive(true);
        if (countdown > 0)
        {
            countdown -= Time.deltaTime;
            UiAnimation.SetBool("UIRods", true);
            MeshAnimtion.SetBool("XrayRods", true);
        }
        else
        {
            UiAnimation.SetBool("UIRods", false);
            MeshAnimtion.SetBool("XrayRods", false);
            countdownreset();
            Rods = false;
        }
    }
    public void playLockup()
    {
        locktick.gameObject.SetActive(true);
        if (countdown > 0)
        {
            countdown -= Time.deltaTime;
            UiAnimation.SetBool("UILock", true);
            MeshAnimtion.SetBool("XrayLockup", true);
        }
        else
        {
            UiAnimation.SetBool("UILock", false);
            MeshAnimtion.SetBool("XrayLockup", false);
            countdownreset();
            Lightlock = false;
        }
    }
    /// <summary>
    /// Runs every frame while endApp is true; nothing here clears endApp.
    /// </summary>
    public void endvideo()
    {
        endVideo.SetActive(true);
    }
    /// <summary>
    /// Refills the shared countdown for the next feature and marks the manager's selection as
    /// "Played".
    /// </summary>
    public void countdownreset()
    {
        countdown = TimeInXray;
        HotSpotManager.currentselectedHotspot = "Played";
    }
    // Update is called once per frame
    void Update()
    {
        if (hyperzone == true)
        {
            playHyperzone();
        }
        if (Strike == true)
        {
            playStrike();
        }
        if (Rods == true)
        {
            playRods();
        }
        if (Lightlock == true)
        {
            playLockup();
        }
        if (endApp == true)
        {
            endvideo();
        }
        // Fires only when all four ticks are on and the last feature has ended, sets ResetApp and
        // turns the ticks off so it fires once per set.
        if (hyperzonetick.gameObject.activeSelf == true && striketick.gameObject.activeSelf == true && rodstick.gameObject.activeSelf == true && locktick.gameObject.activeSelf == true
            && !hyperzone && !Strike && !Rods && !Lightlock)
        {
            ResetApp = true;
            hyperzonetick.gameObject.SetActive(false);
            striketick.gameObject.SetActive(false);
            rodstick.gameObject.SetActive(false);
            locktick.gameObject.SetActive(false);
        }
    }
}
