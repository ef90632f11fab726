/*
 * Switches between the menus assigned in the inspector so that only the requested menu stays open.
 */
using UnityEngine;


public class MenuManager : MonoBehaviour
{

    /// <summary>
    /// Set in Awake, so the most recently awakened manager is the one that Instance points to.
    /// </summary>
    public static MenuManager Instance;

    [SerializeField] Menu[] menus;

    public void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Opens every menu whose name matches and closes all other open menus. If no name matches, all
    /// menus end up closed.
    /// </summary>
    public void OpenMenu(string menuName)
    {
        for (int i = 0; i < menus.Length; i++)
        {
            if (menus[i].menuName == menuName)
            {
                menus[i].Open();
            }
            else if (menus[i].open)
            {
                CloseMenu(menus[i]);
            }
        }
    }

    /// <summary>
    /// Closes all open menus first, then opens the given one, even if it is not in the array.
    /// </summary>
    public void OpenMenu(Menu menu)
    {
        for (int i = 0; i < menus.Length; i++)
        {
            if (menus[i].open)
            {
                CloseMenu(menus[i]);
            }
        }
        menu.Open();
    }

    public void CloseMenu(Menu menu)
    {
        menu.Close();
    }
}
