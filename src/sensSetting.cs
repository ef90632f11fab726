/*
 * Lets the player set mouse sensitivity with a slider and shows the rounded value. ApplySettings
 * saves it under the "sens" PlayerPrefs key, and 100 is loaded when nothing has been saved.
 */
using UnityEngine;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine.UI;
using TMPro;


public class sensSetting : MonoBehaviour
{
    public float sens;

    public Slider sensSlider;

    public TMP_Text sensText;

    public void Start()
    {
        sensSlider.value = PlayerPrefs.GetFloat("sens", 100);
    }

    public void Update()
    {
        sensText.text = Mathf.RoundToInt(sensSlider.value).ToString();
    }

    public void ApplySettings()
    {
        PlayerPrefs.SetFloat("sens", sensSlider.value);
    }
    
}
