/*
 * Singleton that opens the gun shop menu taken from RoomMultiplayerMenu, freeing the cursor and
 * disabling fire on the selected weapon while it is open.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerBuyGunMenu : DalvoMex.Utilities.Unity.Singleton.Singleton<MultiplayerBuyGunMenu> {
    public GameObject buyMenu;

    public AudioClip m_buySound;

    public void Start() {
        buyMenu = RoomMultiplayerMenu.instance.buyGunMenu;
    }

    public void ShowMenu() {
        var weaponManager = FindObjectOfType<WeaponManager>();
        weaponManager.SelectedWeapon.canFire = false;
        buyMenu.SetActive(true);
        GameResources.instance.CursorLocked = false;
    }

    public void HideMenu() {
        // Any exception is discarded, so a failed step skips the cursor lock and the fire
        // re-enable after it.
        try {
            buyMenu.SetActive(false);
            GameResources.instance.CursorLocked = true;
            var weaponManager = FindObjectOfType<WeaponManager>();
            weaponManager.SelectedWeapon.canFire = true;
        } catch { }
    }
}
