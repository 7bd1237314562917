using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using Pelnovan;


public class EscMenu : MonoBehaviour
{
    public Canvas escCanvas;
    public CanvasGroup escCanvasGroup;

    public GameObject player;

    public GameObject firstFocus;

    private readonly List<Camera> allCameras = new List<Camera>();

    private bool escape;
    private PlayerControls controls;

    private FlatGameEnv oldState;

    private void Awake()
    {
        controls = new PlayerControls();
        // Only the Escape action is enabled, not the whole Gameplay map.
        controls.Gameplay.Escape.Enable();
        // The callback only sets a flag; Update does the work on the next frame.
        controls.Gameplay.Escape.started += ctx => DoEscape();
    }

    private void DoEscape()
    {
        escape = true;
    }

    // Start is called before the first frame update
    void Start()
    {
        // Needs to happen at Start since at Awake the texts are not there yet (asynchronous)
        escCanvas = gameObject.transform.GetChild(0).GetComponent<Canvas>();
        //the esc menu shows the mouse so we draw it on an attachment GameObject
        escCanvasGroup = gameObject.GetComponent<CanvasGroup>();
        allCameras.Clear();
        foreach (var go in Resources.FindObjectsOfTypeAll(typeof(GameObject)) as GameObject[])
        {
            Camera camera;
            // FindObjectsOfTypeAll also returns inactive objects and loaded assets; only flags
            // exactly NotEditable or HideAndDontSave are filtered out.
            if (go.hideFlags != HideFlags.NotEditable && go.hideFlags != HideFlags.HideAndDontSave && go.TryGetComponent<Camera>(out camera))
            {
                // NOTE: This cannot be simply used at the very start
                allCameras.Add(camera);
            }
        }

        if (player == null)
        {
            player = GameObject.Find("playa");
        }

        //escape sets it own canvas to hidden at creation
        escCanvas.enabled = false;
    }

    void Update()
    {
        //if the key for esc menu is pressed the settings menu is closed or the esc menu is toggled
        if (escape)
        {
            // An open settings menu takes the press first, so Escape backs out of it instead of
            // toggling.
            if (GameObject.Find("SettingsMenu").GetComponent<SettingsMenu>().menuCanvas.enabled == true)
            {
                GameObject.Find("SettingsMenu").GetComponent<SettingsMenu>().Back();
            }
            else
            {
                ToggleEscMenu();
            }
            escape = false;
        }
    }

    public void DisableEscMenu()
    {
        escCanvas.enabled = false;
        escCanvasGroup.interactable = false;
        // Pops the state pushed by EnableEscMenu.
        State.PopState(ref oldState);
    }

    public void EnableEscMenu()
    {
        escCanvas.enabled = true;
        escCanvasGroup.interactable = true;
        State.PushState(new GameEnv(true, false, null, false, null, true, GameMode.PauseMenu), ref oldState);
        // Clearing first makes re-selecting firstFocus take effect even if it was already
        // selected.
        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(firstFocus);
    }

    public void ToggleEscMenu()
    {
        if (escCanvas.enabled)
        {
            DisableEscMenu();
        }
        else if (Helpers.CanShowPauseMenu(State.Env.GameMode))
        {
            // Closing always works; opening depends on the current game mode.
            EnableEscMenu();
        }
    }

    /// <summary>
    /// Reloads by name, so the active scene must be in the build settings.
    /// </summary>
    public void RestartLevel()
    {
        // We reload the level
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void Exit()
    {
        Application.Quit();
    }

    public void ToMainMenu()
    {
        AsyncOperation asyncOperation = SceneManager.LoadSceneAsync("MainMenu");

        StartCoroutine(WaitForLevelLoad(asyncOperation));
    }

    public void ToSettings()
    {
        GameObject.Find("SettingsMenu").GetComponent<SettingsMenu>().Show(gameObject);
    }

    IEnumerator WaitForLevelLoad(AsyncOperation loadingOperation)
    {
        // Wait while the Asynchronous Operation is not finished
        while (!loadingOperation.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
    }
}
