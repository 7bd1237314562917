/*
 * Runs the main menu. Start hides the overlay image and pushes a menu state, and the buttons start
 * a new game, list saves or quit. LoadGame builds one button per save, newest first, each with its
 * timestamp and a level picture looked up by name in LevelSprite. Both game paths wait a set
 * delay, reset State, then load the level and hold a Loading state until the scene is done.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Pelnovan;

[System.Serializable]
public class SpriteSelector
{
    public string Name;
    public Sprite Sprite;
}

public class MainMenu : MonoBehaviour
{
    public float DelayForNewGame = 2;
    public float DelayForLoadGame= 2;

    public SpriteSelector[] LevelSprite = new SpriteSelector[] {};

    public GameObject SavegamePrefab;
    public GameObject SavegameContainer;

    void Start()
    {
        GameObject.Find("Overlay").GetComponent<Image>().enabled = false;

        FlatGameEnv state = null;

        State.PushState(new GameEnv(null, false, null, false, null, true, null), ref state);
    }

    public void NewGame() {
        StartCoroutine(DelayNewGame());
    }

    IEnumerator DelayNewGame() {
        yield return new WaitForSeconds(DelayForNewGame);
        State.ResetGame(null);
        LoadLevel("day0");
    }

    public void LoadGame() {
        // Children are removed from the last index down, so each call rebuilds the list in an
        // empty container.
        for (int i = SavegameContainer.transform.childCount - 1; i >= 0; i--)
        {
            Destroy(SavegameContainer.transform.GetChild(i).gameObject);
        }

        var Saves = State.ReadGameSaves().OrderByDescending(s => s.timestamp).ToArray();

        for (int i = 0; i < Saves.Length; i++)
        {
            var Save = Saves[i];
            GameObject go = Instantiate(SavegamePrefab, SavegameContainer.transform);
            go.GetComponentInChildren<TextMeshProUGUI>().text = Save.timestamp.ToString();
            // Every save's Level needs a LevelSprite entry, since First throws when none matches;
            // an entry with no sprite keeps the prefab's image.
            var sp = LevelSprite.First(x => x.Name == Save.Level).Sprite;

            if (sp) {
                go.transform.Find("Image").GetComponent<Image>().sprite = sp;
            }

            go.GetComponentInChildren<Button>().onClick.AddListener(()=>
            {
                // Save is declared inside the loop, so each button's closure loads its own save.
                StartCoroutine(DelayLoadGame(Save));

            });
        }
    }

    IEnumerator DelayLoadGame(GameSave Save)
    {
        yield return new WaitForSeconds(DelayForLoadGame);

        State.ResetGame(Save);
        LoadLevel(Save.Level);
    }

    public void Exit() {
        Application.Quit();
    }

    void LoadLevel(string levelName)
    {
        AsyncOperation loadjob = Helpers.LoadScene(levelName);            

        StartCoroutine(WaitForLevelLoad(loadjob));
    }

    IEnumerator WaitForLevelLoad(AsyncOperation loadjob)
    {
        FlatGameEnv old = null;
        State.PushState(new GameEnv(null, false, false, false, null, null, GameMode.Loading), ref old);

        yield return new WaitForSeconds(3);

        // Activation is allowed only after a fixed 3-second wait, and the Loading state is popped
        // once isDone reports the load finished.
        loadjob.allowSceneActivation = true;

        yield return new WaitUntil(() => loadjob.isDone);

        State.PopState(ref old);
    }
    public void OpenDiscord() {
        Application.OpenURL("https://discord.gg/EXAMPLE");
    }
}
