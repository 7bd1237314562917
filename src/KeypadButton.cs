//Attach with each button for a keypad, Code to take number from clicked button and add it to the String
using UnityEngine;
using UnityEngine.UI;

public class KeypadButton : MonoBehaviour
{
    public string keypadString = "";
    public int buttonId = 0;
    public GameObject inputField;

    // Start is called before the first frame update
    void Start() //takes the name of the game object and takes last digit for index
    { 
        // Substring throws on names of 12 characters or fewer, and int.Parse throws unless the
        // rest is a number.
        buttonId = int.Parse(this.name.Substring(12)); // Attenzione! Dipende da quanto è lungo il nome del gameobject prima della cifra!
        inputField = GameObject.Find("InputField").gameObject;
    }

    //On button click it will add these numbers to the input field
    public void KeypadButtonClick()
    {
        // Appends keypadString, not buttonId, so a code builds up one press at a time.
        inputField.GetComponent<InputField>().text += keypadString;
        
    }

    // Update is called once per frame
    void Update(){}
}
