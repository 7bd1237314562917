/*
 * Shows a keypad input panel and hands the entered text back to async callers. GetInput labels up
 * to ten buttons, shows the canvas while pushing a state with the cursor visible and the camera
 * disabled, then polls every 25 ms until HandleClick stores the field's text. It then clears the
 * value, hides the panel and pops the saved state. ShowInput and HideInput must be paired, since
 * oldState holds only one state to restore.
 */
using UnityEngine;
using System.Threading.Tasks;
using UnityEngine.UI;
using Pelnovan;
using UnityEngine.EventSystems;

public class TextInputHandler : MonoBehaviour
{
    InputField inputField;
	Canvas inputCanvas;
    public GameObject cameraObj;
    public GameObject player;
	public GameObject[] keypad;
	public GameObject firstFocus;
	public bool isSet = false;
	public string value = "";
	

	// Use this for initialization
	void Start()
	{

		// Relies on hierarchy: child 0 holds the canvas and its child 2 the input field.
		inputField = this.gameObject.transform.GetChild(0).GetChild(2).GetComponent<InputField>();
		inputCanvas = this.gameObject.transform.GetChild(0).GetComponent<Canvas>();
		
		if (cameraObj == null)
			cameraObj = GameObject.Find("Main Camera");
		if (player == null)
			player = GameObject.Find("playa");

		if (keypad == null || keypad.Length == 0)
		{
			// With no keypad assigned, the first five children of each row object fill ten slots.
			keypad = new GameObject[10];
			GameObject keypadParent1 = GameObject.Find("KeypadRow1");
			GameObject keypadParent2 = GameObject.Find("KeypadRow2");
			for (int i = 0; i < 5; i++)
			{
				keypad[i] = keypadParent1.transform.GetChild(i).gameObject;
			}
	
			for (int i = 0; i < 5; i++)
			{
				keypad[i + 5] = keypadParent2.transform.GetChild(i).gameObject;
			}
		}

	}

	public async Task<string> GetInput(string[] keypadStrings)
	{
		SetButtonsText(keypadStrings);
 		ShowInput();
		while (isSet == false) 
		{
			await Task.Delay(25);
		}
		string val = value;
		value = "";
		isSet = false;
		HideInput();
		return val;
	}

	public void HandleClick()
	{
		this.value = inputField.text;
		isSet = true;
	}

	public void HideInput()
	{
		inputCanvas.enabled = false;		
		State.PopState(ref oldState);
	}
	

	FlatGameEnv oldState;
	public void ShowInput()
	{
		value = "";
		inputField.text = "";
		
		inputCanvas.enabled = true;		

		var cursorVisible = true;
		var cameraEnabled = false;

		var newState = new GameEnv(null, false, null, cameraEnabled, null, cursorVisible);
		State.PushState(newState, ref oldState);

		// Clearing the selection first makes the next call select firstFocus afresh.
		EventSystem.current.SetSelectedGameObject(null);
    	EventSystem.current.SetSelectedGameObject(firstFocus);

		
	}

	public void SetButtonsText(string[] keypadStrings)
	{
		// Strings beyond ten are ignored; buttons without a string are hidden.
		for (int i = 0; i < 10; i++)
		{
			if (i < keypadStrings.Length)
			{
				keypad[i].SetActive(true);
				keypad[i].transform.GetChild(0).GetComponent<Text>().text = keypadStrings[i];
				keypad[i].GetComponent<KeypadButton>().keypadString = keypadStrings[i];
			}
			else
			{
				keypad[i].SetActive(false);
			}
		}
	}
	public bool Visible()
	{
		return inputCanvas.enabled;
	}
}
