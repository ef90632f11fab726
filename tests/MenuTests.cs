using System.Linq;
using UnityEngine;
using Xunit;

// Engine state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class MenuTests
{
    [Fact]
    public void OpenMenuOpensTheNamedOrGivenMenuAndClosesTheOthers()
    {
        Menu[] menus = null;
        Engine.scenes["Menus"] = () =>
        {
            MenuManager manager = new GameObject("MenuManager").AddComponent<MenuManager>();
            menus = new[] { "loading", "title", "settings" }.Select(n =>
            {
                Menu menu = new GameObject(n).AddComponent<Menu>();
                menu.menuName = n;
                return menu;
            }).ToArray();
            typeof(MenuManager).GetField("menus", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(manager, menus);
        };
        UnityEngine.SceneManagement.SceneManager.LoadScene("Menus");
        Engine.Frame();
        menus[0].Open();
        menus[1].Open();

        MenuManager.Instance.OpenMenu("settings");
        Assert.Equal(new[] { false, false, true }, menus.Select(m => m.open && m.gameObject.activeSelf));

        MenuManager.Instance.OpenMenu(menus[0]);
        Assert.Equal(new[] { true, false, false }, menus.Select(m => m.open));

        MenuManager.Instance.OpenMenu("nothing");
        Assert.DoesNotContain(menus, m => m.open || m.gameObject.activeSelf);
    }
}
