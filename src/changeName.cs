/*
 * Saves the input field's text under the "name" PlayerPrefs key.
 */
using UnityEngine;
using TMPro;

public class changeName : MonoBehaviour
{
    public string name;
    public TMP_InputField nameInput;

    public void ApplySettings() 
    {
        PlayerPrefs.SetString("name", nameInput.text);
    }
}
