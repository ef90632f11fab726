/*
 * Open and Close keep the open flag matched to whether the GameObject is active, and MenuManager
 * reads that flag.
 */
using UnityEngine;

public class Menu : MonoBehaviour
{
    public string menuName;
    public bool open;

    public void Open()
    {
        open = true;
        gameObject.SetActive(true);
    }

    public void Close()
    {
        open = false;
        gameObject.SetActive(false);
    }
}
