/*
 * Shows a map canvas toggled by an input action, but opens it only when the current game mode
 * allows it and the player holds the "map" item. While it is shown, each frame looks for the area
 * object whose footprint contains the player and displays that area's sprite, with a marker at the
 * player's spot. Show pushes a MapOverlay game state and Hide pops it through the shared oldState.
 */
using Pelnovan;
using UnityEngine;
using UnityEngine.UI;

public class MapOverlay : MonoBehaviour
{
    public Sprite[] mapSprite;
    public GameObject[] mapObject;

    Canvas canvas;
    CanvasGroup canvasGroup;
    PlayerControls controls;
    Image mapImage;
    Image playerIndicatorImage;
    GameObject player;

    FlatGameEnv oldState;

    private void Awake()
    {
        controls = new PlayerControls();
        controls.Gameplay.ToggleMap.Enable();
        controls.Gameplay.ToggleMap.started += ctx => { Toggle(); };
    }

    void OnDestroy()
    {
        controls.Dispose();
    }

    void Start()
    {
        canvas = gameObject.transform.GetChild(0).GetComponent<Canvas>();
        canvasGroup = gameObject.GetComponent<CanvasGroup>();
        canvas.enabled = false;
        mapImage = canvas.transform.Find("Map").GetComponent<Image>();
        playerIndicatorImage = mapImage.transform.Find("Player Indicator").GetComponent<Image>();
        player = GameObject.Find("playa");
    }

    void Update()
    {
        if (canvas.enabled)
        {
            // mapSprite and mapObject are parallel arrays, so mapObject needs at least as many
            // entries as mapSprite.
            for (int i = 0; i < mapSprite.Length; i++)
            {
                Vector3 pos = mapObject[i].transform.position - player.transform.position;
                // Dividing by the object's scale maps its footprint to -0.5..0.5. An area at x 10
                // with scale 20 and the player at x 15 gives -0.25, which is inside, and the
                // marker lands a quarter width right of centre.
                pos.x /= mapObject[i].transform.localScale.x;
                pos.z /= mapObject[i].transform.localScale.z;

                // If areas overlap, the last match in the array wins.
                if (Mathf.Abs(pos.x) < 0.5f && Mathf.Abs(pos.z) < 0.5f)
                {
                    mapImage.sprite = mapSprite[i];
                    Rect rect = mapImage.GetComponent<RectTransform>().rect;
                    playerIndicatorImage.GetComponent<RectTransform>().localPosition = new Vector3(-rect.width * pos.x, -rect.height * pos.z, 0);
                }
            }
        }
    }

    public void Hide()
    {
        canvas.enabled = false;
        canvasGroup.interactable = false;
        State.PopState(ref oldState);
    }

    public void Show()
    {
        canvas.enabled = true;
        canvasGroup.interactable = true;
        State.PushState(new GameEnv(null, false, null, false, null, true, GameMode.MapOverlay), ref oldState);
    }

    public void Toggle() {
        if (canvas.enabled)
        {
            Hide();
        }
        else
        {
            if (!Helpers.CanShowMap(State.Env.GameMode))
            {
                return;
            }

            if (!State.HasItem("map"))
            {
                return;
            }

            Show();
        }
    }

    public bool Visible() {
        return canvas.enabled;
    }
}
