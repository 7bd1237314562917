/*
 * Drives the settings menu. Start finds the controls and the Settings component by name, records
 * each camera's base field of view, and applies the saved FOV, graphics preset, vsync, frame rate
 * and volume. Show copies settings.data into the controls, snapshots it as starting values and
 * subscribes handlers, which write straight into settings.data. FOV and volume take effect at
 * once. Apply saves and applies quality, vsync, frame rate and post-processing. Back restores the
 * snapshot. Both end in Hide, which gives focus back to an escape menu if Show was passed one.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class SettingsMenu : MonoBehaviour
{

    /// <summary>
    /// Start replaces any inspector value with the Canvas on the first child.
    /// </summary>
    public Canvas menuCanvas;

    //used to check where the menu was opened from
    bool openedFromEsc = false;

    //used for hiding esc menu
    private GameObject escMenu = null;

    Settings settings;
    public GameObject menuPanel;

    /// <summary>
    /// This list runs parallel to allCamerasFOV: entry i there holds the base FOV of allCameras[i],
    /// captured once in Start.
    /// </summary>
    List<Camera> allCameras = new List<Camera>();
    List<float> allCamerasFOV = new List<float>();

    public GameObject firstFocus;

    /// <summary>
    /// Each starting value is set in Show and put back by Back.
    /// </summary>
    float mouseSensitivityStartingValue;
    Slider mouseSensitivitySlider;

    float fovModifierStartingValue;
    Slider fovSlider;

    float graphicsStartingValue;
    Slider graphicsSlider;
    Text graphicsPresetNameText;

    bool vsyncStartingValue;
    Toggle vsyncToggle;

    int targetFPSStartingValue;
    Slider targetFPSSlider;
    Text targetFPSText;

    float masterVolumeStartingValue;
    Slider masterVolumeSlider;

    int languageStartingValue;
    Dropdown dropdown;



    //used to disable post processing on low settings
    UnityEngine.Rendering.PostProcessing.PostProcessVolume postProc;

    /// <summary>
    /// The modifier is added to the captured base, never to the current FOV, so repeated calls
    /// don't stack. For example, a camera captured at 60 with FovModifier 6 becomes 66, and moving
    /// the slider to 10 makes it 70.
    /// </summary>
    void applyFovAdjustment()
    {
        for (int i = 0; i < allCameras.Count; ++i)
        {
            allCameras[i].fieldOfView = allCamerasFOV[i] + settings.data.FovModifier;
        }
    }
    /// <summary>
    /// Puts each recorded camera back to its captured base FOV.
    /// </summary>
    void resetFovAdjustment()
    {
        for (int i = 0; i < allCameras.Count; ++i)
        {
            allCameras[i].fieldOfView = allCamerasFOV[i];
        }
    }

    //Initialize Settings Object
    // Use this for initialization
    IEnumerator Start()
    {
        // The coroutine ends with yield break and never yields, so all of this completes in one
        // call.
        menuCanvas = gameObject.transform.GetChild(0).GetComponent<Canvas>();
        // The menu starts hidden, and Show enables it.
        menuCanvas.enabled = false;

        mouseSensitivitySlider = GameObject.Find("MouseSensitivitySlider").GetComponent<Slider>();
        fovSlider = GameObject.Find("FovSlider").GetComponent<Slider>();

        graphicsSlider = GameObject.Find("GraphicsPresetSlider").GetComponent<Slider>();
        // The slider runs up to the number of quality levels. The name lookups and
        // SetQualityLevel treat its value as 1-based.
        graphicsSlider.maxValue = QualitySettings.names.Length;
        graphicsPresetNameText = GameObject.Find("GraphicsPresetName").GetComponent<Text>();

        vsyncToggle = GameObject.Find("VSyncToggle").GetComponent<Toggle>();

        targetFPSSlider = GameObject.Find("TFPSSilder").GetComponent<Slider>();
        targetFPSText = GameObject.Find("TFPSText").GetComponent<Text>();

        masterVolumeSlider = GameObject.Find("MasterVolumeSlider").GetComponent<Slider>();

        dropdown = GameObject.Find("LanguageDropdown").GetComponent<Dropdown>();

        settings = GameObject.Find("SettingsMenu").GetComponent<Settings>();

        // Centers the panel at half the screen size in pixels.
        menuPanel.transform.position = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0);

        allCameras.Clear();
        allCamerasFOV.Clear();
        // FindObjectsOfTypeAll also returns inactive objects. Ones whose hideFlags are exactly
        // DontSaveInEditor or HideAndDontSave are skipped. Every other Camera is recorded with its
        // FOV before the modifier is added.
        GameObject[] allObjects = Resources.FindObjectsOfTypeAll(typeof(GameObject)) as GameObject[];
        foreach (GameObject go in allObjects)
        {
            if (go.hideFlags != HideFlags.DontSaveInEditor && go.hideFlags != HideFlags.HideAndDontSave)
            {

                Camera camera = go.GetComponent<Camera>();
                if (camera != null)
                {
                    allCameras.Add(camera);
                    allCamerasFOV.Add(camera.fieldOfView);
                }
            }
        }

        applyFovAdjustment();


        // The preset is stored 1-based while quality levels are 0-based, so preset 5 selects level
        // 4.
        QualitySettings.SetQualityLevel(settings.data.graphicsPreset - 1);
        // vSyncCount 1 syncs to every vertical blank, and 0 turns vsync off.
        QualitySettings.vSyncCount = (settings.data.vsync ? 1 : 0);
        Application.targetFrameRate = settings.data.targetFPS;

        // This reuses the volume handler to set AudioListener.volume. It also writes the same
        // value back into the data.
        OnMasterVolumeSliderValueChanged(settings.data.MasterVolume);

        // GameObject.Find returns null when there is no POST object. The resulting exception is
        // swallowed and postProc stays null, so the toggle below is skipped.
        try
        {
            postProc = GameObject.Find("POST").GetComponent<UnityEngine.Rendering.PostProcessing.PostProcessVolume>();
        }
        catch (System.Exception)
        {

        }

        if (postProc != null)
        {
            // Presets 1 and 2 turn post-processing off, and 3 and above turn it on.
            if (settings.data.graphicsPreset <= 2)
            {
                postProc.enabled = false;
            }
            else
            {
                postProc.enabled = true;
            }
        }

        yield break;
    }
    private void Stop()
    {
        resetFovAdjustment();
    }

    // Update is called once per frame
    void Update()
    {

    }

    //Slider Value Changed
    void OnMouseSensitivitySilderValueChanged(float value)
    {
        settings.data.mouseSensitivity = value;
    }
    void OnFOVSilderValueChanged(float value)
    {
        settings.data.FovModifier = value;
        applyFovAdjustment();
    }



    void OnGraphicsSilderValueChanged(float value)
    {
        // The slider value is treated as 1-based, so value 3 shows QualitySettings.names[2]. Only
        // the stored preset and the label change here; Apply sets the level.
        settings.data.graphicsPreset = (int)value;
        graphicsPresetNameText.text = QualitySettings.names[((int)value) - 1];
    }
    void OnVSyncToggleValueChanged(bool value)
    {
        settings.data.vsync = value;
    }
    void OnTargetFPSSliderValueChanged(float value)
    {
        // The cast truncates, so a slider value of 89.6 would store 89.
        settings.data.targetFPS = (int)value;
        targetFPSText.text = settings.data.targetFPS.ToString();
    }
    void OnMasterVolumeSliderValueChanged(float value)
    {
        settings.data.MasterVolume = value;
        // Volume reaches the listener immediately, unlike graphics, vsync and frame rate, which
        // wait for Apply.
        AudioListener.volume = value;
    }
    void OnLanguageDropdownValueChanged(int value)
    {
        settings.data.languageValue = value;

        //Refresh Settings Screen
        RefreshSettingsCanvas();
    }

    //retriggers when reopening menu, so update works
    public void RefreshSettingsCanvas()
    {
        // The two flips leave enabled as it was. Their only effect is the disable and re-enable
        // the canvas goes through.
        menuCanvas.enabled = !menuCanvas.enabled;
        menuCanvas.enabled = !menuCanvas.enabled;
    }

    /// <summary>
    /// Detaches each change handler that Show attached and drops the control reference. The null
    /// checks skip controls that are already cleared.
    /// </summary>
    protected void OnDestroy()
    {
        if (mouseSensitivitySlider != null)
        {
            mouseSensitivitySlider.onValueChanged.RemoveListener(OnMouseSensitivitySilderValueChanged);
            mouseSensitivitySlider = null;
        }
        if (fovSlider != null)
        {
            fovSlider.onValueChanged.RemoveListener(OnFOVSilderValueChanged);
            fovSlider = null;
        }
        if (vsyncToggle != null)
        {
            vsyncToggle.onValueChanged.RemoveListener(OnVSyncToggleValueChanged);
            vsyncToggle = null;
        }
        if (targetFPSSlider != null)
        {
            targetFPSSlider.onValueChanged.RemoveListener(OnTargetFPSSliderValueChanged);
            targetFPSSlider = null;
        }
        if (masterVolumeSlider != null)
        {
            masterVolumeSlider.onValueChanged.RemoveListener(OnMasterVolumeSliderValueChanged);
            masterVolumeSlider = null;
        }
        if (dropdown != null)
        {
            dropdown.onValueChanged.RemoveListener(OnLanguageDropdownValueChanged);
            dropdown = null;
        }

    }

    //public flags
    public void Show()
    {
        //load starting values and listeners
        mouseSensitivityStartingValue = settings.data.mouseSensitivity;
        // Values are assigned before handlers are attached, so on the first open, loading the
        // controls doesn't run them.
        mouseSensitivitySlider.value = settings.data.mouseSensitivity;
        mouseSensitivitySlider.onValueChanged.AddListener(OnMouseSensitivitySilderValueChanged);
        fovModifierStartingValue = settings.data.FovModifier;
        fovSlider.value = settings.data.FovModifier;
        fovSlider.onValueChanged.AddListener(OnFOVSilderValueChanged);
        graphicsStartingValue = settings.data.graphicsPreset;
        graphicsSlider.value = settings.data.graphicsPreset;
        graphicsSlider.onValueChanged.AddListener(OnGraphicsSilderValueChanged);
        graphicsSlider.maxValue = QualitySettings.names.Length;
        // The label index is the slider value minus 1, so value 1 names quality level 0.
        graphicsPresetNameText.text = QualitySettings.names[((int)graphicsSlider.value) - 1];
        vsyncStartingValue = settings.data.vsync;
        vsyncToggle.isOn = settings.data.vsync;
        vsyncToggle.onValueChanged.AddListener(OnVSyncToggleValueChanged);
        targetFPSStartingValue = settings.data.targetFPS;
        targetFPSSlider.value = settings.data.targetFPS;
        targetFPSSlider.onValueChanged.AddListener(OnTargetFPSSliderValueChanged);
        targetFPSText.text = targetFPSSlider.value.ToString();
        masterVolumeStartingValue = settings.data.MasterVolume;
        masterVolumeSlider.value = settings.data.MasterVolume;
        masterVolumeSlider.onValueChanged.AddListener(OnMasterVolumeSliderValueChanged);
        languageStartingValue = settings.data.languageValue;

        //Load Cultures
        List<Dropdown.OptionData> options = new List<Dropdown.OptionData>();
        options.Add(new Dropdown.OptionData("en"));
        // The dropdown is rebuilt with a single option on every open.
        dropdown.options = options;

        dropdown.value = settings.data.languageValue;
        dropdown.onValueChanged.AddListener(OnLanguageDropdownValueChanged);




        //show menu
        menuCanvas.enabled = true;

        // Marks a plain open so that Hide doesn't touch any escape menu.
        openedFromEsc = false;

        //focus on top element when opened
        EventSystem.current.SetSelectedGameObject(null);
        // Clearing the selection first makes the next call take effect even if firstFocus was
        // already selected.
        EventSystem.current.SetSelectedGameObject(firstFocus);

    }
    /// <summary>
    /// Loads the controls the same way as Show(), then records the escape menu and disables the
    /// Canvas on its first child so only the settings menu is visible.
    /// </summary>
    public void Show(GameObject escMenu)
    {
        //load starting values and listeners
        mouseSensitivityStartingValue = settings.data.mouseSensitivity;
        mouseSensitivitySlider.value = settings.data.mouseSensitivity;
        mouseSensitivitySlider.onValueChanged.AddListener(OnMouseSensitivitySilderValueChanged);
        fovModifierStartingValue = settings.data.FovModifier;
        fovSlider.value = settings.data.FovModifier;
        fovSlider.onValueChanged.AddListener(OnFOVSilderValueChanged);
        graphicsStartingValue = settings.data.graphicsPreset;
        graphicsSlider.value = settings.data.graphicsPreset;
        graphicsSlider.onValueChanged.AddListener(OnGraphicsSilderValueChanged);
        graphicsSlider.maxValue = QualitySettings.names.Length;
        graphicsPresetNameText.text = QualitySettings.names[((int)graphicsSlider.value) - 1];
        vsyncStartingValue = settings.data.vsync;
        vsyncToggle.isOn = settings.data.vsync;
        vsyncToggle.onValueChanged.AddListener(OnVSyncToggleValueChanged);
        targetFPSStartingValue = settings.data.targetFPS;
        targetFPSSlider.value = settings.data.targetFPS;
        targetFPSSlider.onValueChanged.AddListener(OnTargetFPSSliderValueChanged);
        targetFPSText.text = targetFPSSlider.value.ToString();
        masterVolumeStartingValue = settings.data.MasterVolume;
        masterVolumeSlider.value = settings.data.MasterVolume;
        masterVolumeSlider.onValueChanged.AddListener(OnMasterVolumeSliderValueChanged);
        languageStartingValue = settings.data.languageValue;

        //Load Cultures
        List<Dropdown.OptionData> options = new List<Dropdown.OptionData>();
        options.Add(new Dropdown.OptionData("en"));
        dropdown.options = options;

        dropdown.value = settings.data.languageValue;
        dropdown.onValueChanged.AddListener(OnLanguageDropdownValueChanged);




        //show menu
        menuCanvas.enabled = true;

        openedFromEsc = true;
        this.escMenu = escMenu;

        //hide esc menu
        escMenu.gameObject.transform.GetChild(0).GetComponent<Canvas>().enabled = false;

        //focus on top element when opened
        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(firstFocus);

    }

    //back button
    public void Hide()
    {
        // Hide neither saves nor restores values. That choice is made by Apply or Back before they
        // call it.
        menuCanvas.enabled = false;

        //reenable esc menu, if opened from there
        if (openedFromEsc)
        {
            openedFromEsc = false;

            escMenu.gameObject.transform.GetChild(0).GetComponent<Canvas>().enabled = true;
            EventSystem.current.SetSelectedGameObject(null);
            // Focus returns to the sixth child of the EscMenu's escCanvas.
            EventSystem.current.SetSelectedGameObject(escMenu.gameObject.GetComponent<EscMenu>().escCanvas.gameObject.transform.GetChild(5).gameObject);
        }
    }

    public void Back()
    {
        //return to setting values at the time the menu was opened
        mouseSensitivitySlider.value = mouseSensitivityStartingValue;
        settings.data.mouseSensitivity = mouseSensitivityStartingValue;

        fovSlider.value = fovModifierStartingValue;
        settings.data.FovModifier = fovModifierStartingValue;

        graphicsSlider.value = graphicsStartingValue;
        // graphicsStartingValue is a float copy of the int preset, so the cast gives back the same
        // whole number.
        settings.data.graphicsPreset = (int)graphicsStartingValue;

        vsyncToggle.isOn = vsyncStartingValue;
        settings.data.vsync = vsyncStartingValue;

        targetFPSSlider.value = targetFPSStartingValue;
        settings.data.targetFPS = targetFPSStartingValue;

        masterVolumeSlider.value = masterVolumeStartingValue;
        settings.data.MasterVolume = masterVolumeStartingValue;

        dropdown.value = languageStartingValue;
        settings.data.languageValue = languageStartingValue;

        Hide();
    }

    public void Apply()
    {
        //Apply new Settings
        settings.Save();

        // This repeats the steps Start uses, so what takes effect now matches what the next launch
        // applies from the saved file.
        QualitySettings.SetQualityLevel(settings.data.graphicsPreset - 1);
        QualitySettings.vSyncCount = (settings.data.vsync ? 1 : 0);
        Application.targetFrameRate = settings.data.targetFPS;

        if (postProc != null)
        {
            if (settings.data.graphicsPreset <= 2)
            {
                postProc.enabled = false;
            }
            else
            {
                postProc.enabled = true;
            }
        }

        Hide();
    }


}
