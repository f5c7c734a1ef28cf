/*
 * Singleton shop for health, ammo and grenades during a multiplayer match. Start takes the buy
 * menu from RoomMultiplayerMenu and writes the prices into text objects found by a fixed child
 * path. ShowMenu and HideMenu open and close the menu and switch firing for the selected weapon.
 * Each Buy method refuses when upgradePoints cannot cover the cost, and charges only when the
 * purchase would change something.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerBuyAmmoAndHp : DalvoMex.Utilities.Unity.Singleton.Singleton<MultiplayerBuyAmmoAndHp> {
    public GameObject buyMenu;

    private GameObject ammoPriceText;
    private GameObject healthPriceText;

    public int maxNades = 6;

    public int m_costOfHp = 0;
    public int m_costOfAmmo = 0;
    public int m_costOfNades = 0;

    public AudioClip m_buySound; 

    public void Start() {
        buyMenu = RoomMultiplayerMenu.instance.buyMenu;

        // The child indices follow the menu's hierarchy: health is under the first child and ammo
        // under the second, so reordering the menu breaks these lookups.
        healthPriceText = buyMenu.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(1).gameObject;
        ammoPriceText = buyMenu.transform.GetChild(0).GetChild(0).GetChild(1).GetChild(1).gameObject;

        ammoPriceText.GetComponent<Text>().text = "$" + m_costOfAmmo;
        healthPriceText.GetComponent<Text>().text = "$" + m_costOfHp;
    }

    public void ShowMenu() {
        buyMenu.SetActive(true);

        var weaponManager = AmmoDisplay.instance.weaponManager;
        weaponManager.SelectedWeapon.canFire = false;
    }

    public void HideMenu() {
        // Any exception here is discarded, so the steps after the one that throws are skipped.
        try {
            buyMenu.SetActive(false);
            GameResources.instance.CursorLocked = true;
            var weaponManager = AmmoDisplay.instance.weaponManager;
            weaponManager.SelectedWeapon.canFire = true;
        } catch { }
    }

    public void BuyHp() {
        var playerDamage = RoomMultiplayerMenu.instance.Player.GetComponent<PlayerDamage>();
        // The purchase is refused when the points left would be below -0.1: with 90 points and a
        // cost of 100 the result is -10 and it is refused, while 100 points give 0 and it goes
        // through.
        if (IngameInterface.instance.upgradePoints - m_costOfHp < -0.1) {
            Feedback.ShowPopup("You need $" + m_costOfHp + " to buy full hp.", 3f);
        }
        else {
            // Full health counts as exactly 100; only a different value is charged and restored.
            if (playerDamage.currentHp != 100) {
                Feedback.ShowPopup("You have brought full hp for $" + m_costOfHp, 2f);
                playerDamage.currentHp = 100;
                IngameInterface.instance.upgradePoints -= m_costOfHp;
                Audio.instance.PlaySound(m_buySound, 1, transform.position);
            }
            else {
                Feedback.ShowPopup("You already have full hp", 2f);
            }
        }
    }

    public void BuyAmmo() {
        var weaponmanager = AmmoDisplay.instance.weaponManager;
        if (IngameInterface.instance.upgradePoints - m_costOfAmmo < -0.1) {
            Feedback.ShowPopup("You need $" + m_costOfAmmo + " to buy full ammo.", 3f);
        }
        else {
            // Ammo counts as full only when every initialised machine gun and shotgun has its
            // default clips and a full clip, and the weapon named Grenade holds its default ammo.
            bool everythingIsFilled = true;

            foreach (WeaponScript ws in weaponmanager.GetComponentsInChildren<WeaponScript>(true)) {
                if (ws.initalized) {
                    switch (ws.GunType) {
                        case WeaponScript.gunType.MACHINE_GUN:
                            if (ws.machineGun.clips != ws.machineGun.machineGunDefaultClips || ws.machineGun.bulletsLeft != ws.machineGun.bulletsPerClip) {
                                everythingIsFilled = false;
                            }
                            break;
                        case WeaponScript.gunType.SHOTGUN:
                            if (ws.ShotGun.clips != ws.defaultShotgunClips || ws.ShotGun.bulletsLeft != ws.ShotGun.bulletsPerClip) {
                                everythingIsFilled = false;
                            }
                            break;
                        case WeaponScript.gunType.GRENADE_LAUNCHER:
                            if (ws.name == "Grenade" && ws.grenadeLauncher.ammoCount != ws.grenadeLauncherDefaultAmmo) {
                                everythingIsFilled = false;
                            }
                            break;
                        default:
                            break;
                    }
                }
            }

            if (!everythingIsFilled) {
                Audio.instance.PlaySound(m_buySound, 1, transform.position);
                Feedback.ShowPopup("You have brought full ammo for $" + m_costOfAmmo, 2f);
                // Every WeaponScript is refilled, including ones not yet initialised.
                foreach (var ws in weaponmanager.GetComponentsInChildren<WeaponScript>(true)) {
                    ws.RefillAmmo();
                }
                IngameInterface.instance.upgradePoints -= m_costOfAmmo;
            }
            else {
                Feedback.ShowPopup("Ammo full!", 2f);
            }
        }
    }

    public void BuyNades() {
        var weaponmanager = AmmoDisplay.instance.weaponManager;
        if (IngameInterface.instance.upgradePoints - m_costOfNades < -0.1) {
            Feedback.ShowPopup("You need $" + m_costOfNades + " to buy " + maxNades + " nades.", 3f);
        } else {
            // Slot 1 of allWeapons is taken to be the grenade launcher; a purchase goes through
            // when its count is not at maxNades or when firedNadeOnce is still false.
            if (weaponmanager.allWeapons[1].grenadeLauncher.ammoCount != maxNades || !weaponmanager.allWeapons[1].firedNadeOnce) { 
                Audio.instance.PlaySound(m_buySound, 1, transform.position);
                Feedback.ShowPopup("You brought " + maxNades + " nades for $" + m_costOfNades, 2f);
                weaponmanager.allWeapons[1].grenadeLauncher.ammoCount = maxNades;
                weaponmanager.allWeapons[1].firedNadeOnce = true;
                IngameInterface.instance.upgradePoints -= m_costOfNades;
                CrossplatformNadeButtons.Instance.GetComponentInChildren<Text>().text = maxNades.ToString();
            } else {
                Feedback.ShowPopup("You already have " + maxNades + " nades!", 2f);
            }
        }
    }
}
