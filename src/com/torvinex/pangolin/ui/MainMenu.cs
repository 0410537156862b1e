/*
 * Each public action hands off to the App singleton: Race starts a new game, Options and Missions
 * load a dialog prefab from Resources and add it through RootUI, and Shop opens the shop with
 * "main_menu".
 */
using UnityEngine;

namespace com.torvinex.pangolin.ui
{
    public class MainMenu : BaseDialog
    {
        public void Race()
        {
            App.Instance.StartNewGame();
        }

        public void Options()
        {
            App.Instance.RootUI.AddDialogPrefab(Resources.Load<BaseDialog>("UIPrefabs/OptionsDialog"));
        }

        public void Missions()
        {
            App.Instance.RootUI.AddDialogPrefab(Resources.Load<BaseDialog>("UIPrefabs/MissionsDialog"));
        }

        public void Shop()
        {
            App.Instance.OpenShopMenu("main_menu");
        }
    }
}
